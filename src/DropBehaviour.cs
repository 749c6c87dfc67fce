using System.Collections;
using FMODUnity;
using UnityEngine;

/// <summary>
/// A dropped loot item. It scatters from where it was dropped, slowing to a stop over
/// BlitzConstants.materialPickupTime, and only then can a DropAttractor pull it in. Allegiance is
/// pulled faster.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class DropBehaviour : MonoBehaviour
{
    [SerializeField] private Rigidbody2D _rigidbody;
    [SerializeField] private SpriteRenderer _spriteRenderer;
    [Tooltip("Scatter speed range (min, max).")]
    [SerializeField] private Vector2 _dropSpeed = new Vector2(2f, 4f);
    [SerializeField, EventRef] private string _pickSound;

    private LootBase _lootBase;
    private bool _landed;
    private bool _attracted;

    public Rigidbody2D Rigidbody => _rigidbody;
    public LootBase LootBase => _lootBase;
    public string PickSound => _pickSound;
    public bool CanBeAttracted => _landed && _attracted;
    public float AttractionSpeedModifier => _lootBase.Type == ELootType.Allegiance ? BlitzConstants.allegianceAttractionSpeed : 1f;

    public void SetLootBase(LootBase lootBase)
    {
        _lootBase = lootBase;
        _spriteRenderer.sprite = lootBase.Sprite;
    }

    public void StartDrop()
    {
        StartCoroutine(DropRoutine());
    }

    public void StartAttraction()
    {
        _attracted = true;
    }

    private IEnumerator DropRoutine()
    {
        Vector2 velocity = Random.insideUnitCircle.normalized * _dropSpeed.RandomValue();

        for (float time = 0f; time < BlitzConstants.materialPickupTime; time += Time.deltaTime)
        {
            _rigidbody.velocity = velocity * (1f - time / BlitzConstants.materialPickupTime);
            yield return null;
        }

        _rigidbody.velocity = Vector2.zero;
        _landed = true;
    }
}
