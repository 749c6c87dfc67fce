/*
 * Pulls loot drops toward the character and collects them. Drops entering the trigger are
 * registered through AddObj. Each frame, Update steers every attractable drop toward a point half
 * a unit above this object and collects it through GetItem once it is close enough. GetItem plays
 * the pick sound, collects and registers the loot, and destroys the drop. Ammo and medkit messages
 * from the message router are forwarded to the weapons and stats controllers found on the parents.
 */
using Frictionless;
using MessageTypes;
using System.Collections.Generic;
using UnityEngine;

public class DropAttractor : MonoBehaviour
{
    [SerializeField]
    private float _radius = 5f;
    [SerializeField]
    private float _force = 5f;
    [SerializeField]
    private CircleCollider2D _collider;
    [SerializeField]
    private float _pickDistance = .35f;

    private List<GameObject> _attractedObjs = new();
    private List<DropBehaviour> _attractedObjsComponents = new();

    private StatsController _statsController;
    private WeaponsController _weaponsController;

    private Transform _transform;

    private static DropAttractor _instance;

    /// <summary>
    /// Found in the scene on first access and cached. While none exists, the result is null and the
    /// lookup repeats on the next access.
    /// </summary>
    public static  DropAttractor Instance
    {
        get
        {
            if( _instance == null)
            {
                _instance = GameObject.FindObjectOfType<DropAttractor>();
            }

            return _instance;
        }
    }

    private Vector3 FinalPosition => transform.position + Vector3.up * .5f;

    private void OnValidate()
    {
        if (_collider != null)
        {
            // Editor hook that keeps the trigger radius equal to _radius whenever values change in
            // the inspector.
            _collider.radius = _radius;
        }
    }

    private void Awake()
    {
        _transform = transform;
    }

    private void Start()
    {
        _statsController = GetComponentInParent<StatsController>();
        _weaponsController = GetComponentInParent<WeaponsController>();

        ServiceFactory            .Instance.Resolve<MessageRouter>().AddHandler<CollectLootAmmo>(OnCollectedAmmo);
        ServiceFactory.Instance.Resolve<MessageRouter>().AddHandler<CollectLootMedkit>(OnCollectedMedkit);
    }

    void Update()
    {
        for (int i = 0; i < _attractedObjsComponents.Count; i++)
        {
            // Drops that cannot be attracted yet stay in the list and are checked again each
            // frame.
            if(_attractedObjsComponents[i].CanBeAttracted)
            {                
                Rigidbody2D rb = _attractedObjsComponents[i].Rigidbody;
                DropBehaviour attractedDrop = _attractedObjsComponents[i];

                if (BlitzHelpers.GetDistance(rb.position, FinalPosition) < _pickDistance)
                {                    
                    // GetItem removes this entry while the loop runs forward. The next drop shifts
                    // into this index and is skipped until the next frame.
                    GetItem(attractedDrop);
                }
                else
                {
                    // Velocity is reset toward the target every frame, so the speed is _force
                    // times the drop's modifier regardless of distance.
                    rb.velocity = ((Vector2)FinalPosition - rb.position).normalized * (_force * attractedDrop.AttractionSpeedModifier);
                }
            }
        }
    }

    public void GetItem(DropBehaviour item)
    {
        if (_attractedObjsComponents.Contains(item))
        {
            _attractedObjsComponents.Remove(item);
            // Both lists are kept in step; the GameObject list is the one AddObj checks for
            // duplicates.
            _attractedObjs.Remove(item.Rigidbody.gameObject);
        }

        FMODUnity.RuntimeManager.PlayOneShot(item.PickSound, transform.position);

        item.LootBase.Collect();

        GlobalLootManager.GetItem(item.LootBase);

        Destroy(item.Rigidbody.gameObject);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        AddObj(collision.gameObject);
    }

    public void AddObj(GameObject dropObject)
    {
        // A drop that re-enters the trigger is not added twice.
        if(_attractedObjs.Contains(dropObject))
        {
            return;
        }

        _attractedObjs.Add(dropObject);

        DropBehaviour dropBehaviour = dropObject.GetComponent<DropBehaviour>();
        _attractedObjsComponents.Add(dropBehaviour);


        dropBehaviour.StartAttraction();
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;

        Gizmos.DrawWireSphere(transform.position, _radius);

        Gizmos.color = Color.white;
    }

    private void OnCollectedAmmo(CollectLootAmmo collectedAmmo)
    {
        // Ammo and medkit messages are ignored when the matching parent component was not found.
        if (_weaponsController == null)
        {
            return;
        }

        _weaponsController.GetAmmo(collectedAmmo.amount, collectedAmmo.ammoType);
    }    
    private void OnCollectedMedkit(CollectLootMedkit collectedMedkit)
    {
        if (_statsController == null)
        {
            return;
        }

        _statsController.RecoverHealth(.3f);
    }


}
