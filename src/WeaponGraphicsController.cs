/*
 * Draws and aims a character's weapon. OnLoadWeapons equips graphics for the first equipped
 * weapon, caches the transform, and ties the ShowWeapon semaphore to hiding and showing the
 * sprite. While CanMoveAim is free, Update turns the pivot toward a transform target or, after a
 * delay, toward the direction from SetPointTarget, and moves the aim marker onto the target.
 */
using UnityEngine;
using Frictionless;

public class WeaponGraphicsController : MonoBehaviour
{

    // Inspector attributes

    [SerializeField] private Transform _pivot;
    [SerializeField] private SpriteRenderer _spriteRenderer;
    [SerializeField] private Transform _shotPoint;
    [SerializeField] private Animator _animator;
    [SerializeField] private Transform _weaponOffset;
    [SerializeField] private GameObject _aimFeedback;
    [SerializeField] private float _weaponAnimationSpeed = 30f;
    public Semaphore ShowWeapon = new Semaphore();
    public Semaphore CanMoveAim = new Semaphore();


    private Transform _transform;
    private Transform _target;
    private Vector2 _targetDirection;
    private Vector3 _targetEuler;
    private Vector3 _currentEuler;
    private CharacterSheet _sheet;
    private float _lastLookTargetTime;

    private Vector3 TargetPosition => _target.position + Vector3.up * 0.5f;
    private float TimeSinceLastTarget => Time.time - _lastLookTargetTime;
    /// <summary>
    /// True once BlitzConstants.timeUntilLookToMovement seconds have passed since a target was last
    /// tracked.
    /// </summary>
    private bool CanLookOtherWay => TimeSinceLastTarget > BlitzConstants.timeUntilLookToMovement;
    public Transform ShotPoint => _shotPoint;

    private void Awake()
    {
        if (_aimFeedback != null)
        {
            // Detached from its parent so the marker moves in world space, independent of the
            // character.
            _aimFeedback.transform.SetParent(null);
        }
    }
    public void OnLoadWeapons(WeaponsController weaponsController, CharacterSheet character)
    {
        // Load weapons graphics for the first weapon available

        for (int i = 0; i < weaponsController.EquipedWeapons.Count; i++)
        {
            if (weaponsController.EquipedWeapons[i] != null)
            {
                EquipWeapon(weaponsController.EquipedWeapons[i].Sheet.WeaponData, character);
                break;
            }
        }

        // For the player, entering a portal blocks ShowWeapon under the key Teleport, which hides
        // the sprite through the handler registered below.
        if (character.IsPlayer())
        {
            // Hide when passing through doors

            ServiceFactory.Instance.Resolve<MessageRouter>().AddHandler<MessageTypes.PlayerEnteredPortal>(
            delegate (MessageTypes.PlayerEnteredPortal parameter)
            {
                ShowWeapon.Block("Teleport");
            }
            );
        }

        // Update reads _transform whenever a target is set, so this method has to run before
        // SetTransformTarget receives a target.
        _transform = transform;

        // Register show and hide of weapon

        ShowWeapon.OnBlock.Register(HideWeaponGraphics);
        ShowWeapon.OnRelease.Register(ShowWeaponGraphics);
    }

    private void ShowWeaponGraphics()
    {
        _spriteRenderer.enabled = true;
    }

    public void HideWeaponGraphics()
    {
        _spriteRenderer.enabled = false;
    }

    public void EquipWeapon(WeaponData weapon, CharacterSheet sheet)
    {
        _sheet = sheet;

        // Update pivot height based on character eyes height

        _pivot.localPosition = new Vector3(0f, _sheet.WeaponHeight, 0f);

        // Sprite

        _spriteRenderer.sprite = weapon.WeaponGraphicsData.WeaponSprite;
        _spriteRenderer.transform.localPosition = weapon.WeaponGraphicsData.GraphicsOffset;

        // Shot point

        _shotPoint.localPosition = weapon.WeaponGraphicsData.ProjectileSpawnOffset;

        _weaponOffset.localPosition = new Vector3(_sheet.WeaponDistance, 0f, 0f);
        // Melee characters get a zero scale on the sprite's parent, which hides it; others use the
        // sheet's weapon scale.
        _spriteRenderer.transform.parent.localScale = _sheet.IsMelee ? Vector3.zero : Vector3.one * sheet.WeaponScale;
    }

    private void Update()
    {
        if (CanMoveAim.Free)
        {
            // Lerp to target

            if (_target != null)
            {
                _lastLookTargetTime = Time.time;
                _targetEuler.z = BlitzHelpers.Angle360(Vector3.up, BlitzHelpers.GetDirection(_transform.position, TargetPosition)) + 90f;
                if (_aimFeedback != null)
                {
                    // Within half a unit the marker snaps onto the target; otherwise it closes the
                    // gap by a factor of 15 times deltaTime per frame.
                    if (Vector3.Distance(_aimFeedback.transform.position, _target.position) < 0.50f)
                    {
                        _aimFeedback.transform.position = _target.position;
                    }
                    else
                    {
                        _aimFeedback.transform.position = Vector3.Lerp(_aimFeedback.transform.position, _target.position, 15f * Time.deltaTime);
                    }
                }
            }
            else if (CanLookOtherWay)
            {
                _targetEuler.z = BlitzHelpers.Angle360(Vector3.up, _targetDirection) + 90f;
            }

            // At 60 frames per second the factor is 0.5, so the pivot covers half the remaining
            // turn each frame. Mathf.LerpAngle clamps factors above 1 and takes the shorter way
            // around.
            _currentEuler.z = Mathf.LerpAngle(_currentEuler.z, _targetEuler.z, _weaponAnimationSpeed * Time.deltaTime);
            _pivot.eulerAngles = _currentEuler;

            float angle360 = BlitzHelpers.Angle360(Vector2.up, _pivot.right) / 360f;

            // The sprite flips vertically when BlitzHelpers.Angle360 from up to the pivot's right
            // axis is less than half a turn.
            _spriteRenderer.flipY = angle360 < 0.50f;
        }
    }

    public void SetPointTarget(Vector2 direction)
    {
        // A zero direction is ignored, so the last aim direction is kept when input stops.
        if (direction == Vector2.zero || !CanMoveAim.Free)
        {
            return;
        }

        _targetDirection = direction;
    }

    public void SetTransformTarget(Transform target)
    {
        var isBlank = _target == null;

        _target = target;

        // Enable proper objectives

        if (_aimFeedback != null && CanMoveAim.Free)
        {
            // Coming from no target, the marker starts at this object so it slides out from the
            // character rather than from where it last was.
            if(isBlank)
            {
                _aimFeedback.transform.position = transform.position;
            }

            _aimFeedback.SetActive(_target != null);
        }
    }

    public void OnShot()
    {
        // Trigger shot animation

        _animator.SetTrigger("Shot");
    }
}
