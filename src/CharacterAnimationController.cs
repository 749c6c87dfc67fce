/*
 * Turns a character's aim and movement into sprite flips and Animator parameters. Each Update
 * refreshes the remembered target position, converts LookDirection into a fraction of a full turn
 * from up, and derives vertical and horizontal flipping from that fraction. It then sets the
 * "Side" and "Speed" floats. Other components call the public methods to set the look direction or
 * target and to fire hit, crit, death, attack and evasion states. Player characters also subscribe
 * to portal messages and evasion events in Start.
 */
using UnityEngine;
using Frictionless;

public class CharacterAnimationController : MonoBehaviour
{
    [SerializeField] private CharacterDataController _data;
    [SerializeField] private bool _flipX = false;
    [SerializeField] private bool _shouldFlipX = true;
    [SerializeField] private bool _flipY = false;
    [ReadOnly] private float _lookAngle = 0f;
    [SerializeField][ReadOnly] private float _anglePercentage = 0f;
    [SerializeField] private bool _isBoss = false;

    private bool isPlayer;

    /// <summary>
    /// Seconds since a look target was last seen while aiming was free. Once this passes
    /// timeUntilLookToMovement, CanLookOtherWay lets the free look direction take over.
    /// </summary>
    private float TimeSinceLastTarget => Time.time - _lastLookTargetTime;
    private bool CanLookOtherWay => TimeSinceLastTarget > BlitzConstants.timeUntilLookToMovement;

    private Transform _lookTarget;
    private Vector3 _lastLookTargetPosition;
    private Vector2 _lookDirection;
    private Transform _transform;
    private float _lastLookTargetTime;

    [SerializeField] private EvasionController _evasionController;
    [SerializeField] private SpriteRenderer _spriteRenderer;
    [SerializeField] private Animator _animator;
    [SerializeField] private OrderableSpriteEntity _orderableSpriteEntity = null;

    /// <summary>
    /// Horizontal flipping updates only while this reports Free. While it is held, _flipX keeps its
    /// last value.
    /// </summary>
    public Semaphore CanFlipX = new Semaphore();

    private void Start()
    {
        _transform = transform;
        // isPlayer is fixed at Start from the stats. The portal handlers check it again before
        // playing their states.
        isPlayer = !_data.Stats.IsEnemy;

        // The subscriptions happen only for a player that has an evasion controller. An enemy, or
        // a player without one, never reacts to portal messages or evasion events.
        if (isPlayer && _evasionController != null)
        {
            ServiceFactory.Instance
            .Resolve<MessageRouter>()
            .AddHandler<MessageTypes.PlayerEnteredPortal>(EnterPortal);
            ServiceFactory.Instance
            .Resolve<MessageRouter>()
            .AddHandler<MessageTypes.OnFinishedSectionCameraTransition>(ExitPortal);

            _evasionController.StartEvasion.AddListener(StartEvasion);
            _evasionController.EndEvasionAnimation.AddListener(StopEvasion);
        }
    }
    private float _movementAnimationTolerance = 0.1f;

    public Vector2 LookDirection
    {
        get
        {
            // The free direction is used only when there is no target, the grace time since the
            // last target has run out, and aiming is free. Otherwise the result points at the last
            // recorded target position, which can be stale after the target is cleared.
            if (_lookTarget == null && CanLookOtherWay && _data.CanMoveAim.Free)
                return _lookDirection;
            return BlitzHelpers.GetDirection(_transform.position, _lastLookTargetPosition);
        }
    }

    public bool FlipX => _flipX;

    public SpriteRenderer SpriteRenderer => _spriteRenderer;

    public void SetAnimator(CharacterSheet character)
    {
        _animator.runtimeAnimatorController = character.Animator;
        _spriteRenderer.sprite = character.SampleSprite;
    }

    private void Update()
    {
        if (_lookTarget != null && _data.CanMoveAim.Free)
        {
            // The position and time are captured only while aiming is free. While aim is locked,
            // the character keeps facing where the target was when the lock began.
            _lastLookTargetPosition = _lookTarget.position;
            _lastLookTargetTime = Time.time;
        }

        // Dividing by 360 maps the angle to a 0–1 fraction. For example, 36 degrees gives 0.1.
        _anglePercentage = Vector2.up.Angle360(LookDirection) / 360;

        // Fractions below 0.15 or above 0.85 lie within 54 degrees either side of the zero angle.
        // That range counts as the flipped vertical side, so 0.1 sets _flipY.
        if (_anglePercentage < 0.15f || _anglePercentage > 0.85f)
            _flipY = true;
        else
            _flipY = false;

        if (_shouldFlipX && CanFlipX.Free)
        {
            // The 0.5 split (180 degrees) divides the circle into the two horizontal facings.
            if (_anglePercentage < 0.5f)
                _flipX = true;
            else
                _flipX = false;
        }

        _spriteRenderer.flipX = _flipX;
        if (_orderableSpriteEntity != null)
            _orderableSpriteEntity.OrderableSpriteRenderers[1].PositionOffset = _flipY ? -1 : 1;

        if (!_isBoss)
        {
            _animator.SetFloat("Side", _flipY ? 1 : 0);
        }

        // Speed is binary: a velocity magnitude of 0.05 is under the 0.1 tolerance and gives 0,
        // while 0.2 gives 1.
        if (_data != null && _data.Movement != null && _animator != null)
            _animator.SetFloat("Speed", _data.Movement.Velocity.magnitude < _movementAnimationTolerance ? 0 : 1);
    }

    public void SetLookDirection(Vector2 newLook)
    {
        // A zero input is ignored, so the last non-zero direction stays in use when input stops.
        if (newLook == Vector2.zero)
            return;

        _lookDirection = newLook;
    }

    public void SetLookTarget(Transform newTarget)
    {
        _lookTarget = newTarget;
    }

    public void SetMoveVelocity(Vector2 vel)
    {
        _animator.SetFloat("Speed", vel.magnitude < _movementAnimationTolerance ? 0 : 1);
    }

    public void Crit()
    {
        _animator.SetTrigger("Crit");
    }

    public void Hit()
    {
        _animator.SetTrigger("Hit");
    }

    public void Death()
    {
        // Unparenting the animator's transform means its object no longer follows the parent's
        // transform while the death animation plays.
        _animator.transform.SetParent(null);
        _animator.SetTrigger("Death");
    }

    public void StartEvasion()
    {
        _animator.SetBool("Evade", true);
    }

    public void StopEvasion()
    {
        _animator.SetBool("Evade", false);
    }

    public void EnterPortal(MessageTypes.PlayerEnteredPortal msg)
    {
        if (isPlayer)
        {
            _animator.Play("EnterPortal");
        }
    }

    public void ExitPortal(MessageTypes.OnFinishedSectionCameraTransition msg)
    {
        if (isPlayer)
        {
            _animator.Play("ExitPortal");
        }
    }



    public void StartAttack()
    {
        _animator.SetBool("Attack", true);
    }

    public void AttackLoop()
    {
        _animator.SetTrigger("AttackLoop");
    }

    public void EndAttack()
    {
        _animator.SetBool("Attack", false);
    }
}
