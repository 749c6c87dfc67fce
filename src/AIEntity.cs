/*
 * Holds the per-enemy state that AISystem reads and writes each frame, and wraps the enemy's
 * NavMeshAgent so movement commands are refused while a dash runs. OnLoadCharacter must run before
 * the entity counts as Started, and until then AISystem skips it. Walking is gated by the CanWalk
 * semaphore, whose registered callbacks stop and restart the agent. Melee enemies attack through a
 * chain of coroutines: a dash in three timed phases, then a cooldown that reopens CanUseMelee.
 * Damage and knockback arrive as flags and values that AISystem consumes on its next update.
 */
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.Rendering;

public class AIEntity : MonoBehaviour
{   
    [Header("Refs")]
    [SerializeField] CharacterAnimationController _animator;
    [SerializeField] bool _melee;
    [SerializeField] SpikesController _damageArea;

    [Header("Extra")]
    public LayerMask LevelMask;
    public LayerMask VisionMask;
    
    [Header("Events")]
    [SerializeField] UnityEventTransform _onEnterIdle;
    [SerializeField] UnityEventTransform _onEnterPatrol;
    [SerializeField] UnityEventTransform _onEnterSeekAndDestroy;

    [SerializeField] NavMeshAgent _navmeshAgent;
    public BeamEffect BeamGraphicsEffect;
    
    [Space]
    [SerializeField] private bool _knockingback;
    [SerializeField] private Vector2 _knockbackVelocity;

    CharacterSheet _characterSheet;
    EAIState _currentState;
    float _currentModeTime;

    /// <summary>
    /// Seconds a BlockWalk keeps walking blocked. BlockWalk copies this into _currentShotStopTime,
    /// and AISystem counts that copy down and calls ReleaseWalk at zero.
    /// </summary>
    [SerializeField] public float _shotStopTime = 1f;
    float _currentShotStopTime;

    bool _started;

    private Coroutine moveBlockCoroutine;
    
    /// <summary>
    /// Set by TakeDamage and cleared by AISystem after it raises aggression, so several hits
    /// landing before one update count as one.
    /// </summary>
    [HideInInspector] public bool JustTookDamage;
    Vector2 _dashDirection;

    /// <summary>
    /// Scales every speed returned by GetSpeed; 1 leaves the sheet speeds unchanged.
    /// </summary>
    float speedMultiplier = 1;

    /// <summary>
    /// Aggression is a struct, so OnLoadCharacter stores a copy here, and changes made during play
    /// stay on this entity rather than the sheet.
    /// </summary>
    [HideInInspector] public Aggression aggression;
    /// <summary>
    /// Seconds spent in the current shot sub-state. AISystem adds deltaTime each frame and zeroes
    /// it on each transition.
    /// </summary>
    public float ShotStateTimer;
    public void SetMelee(bool melee) => _melee = melee;

    public Semaphore CanWalk = new Semaphore();
    

    public bool Started => _started;
    public float CurrentModeTime { get => _currentModeTime; set => _currentModeTime = value; }
    public EAIState CurrentState { get => _currentState; set => _currentState = value; }
    public UnityEventTransform OnEnterIdle => _onEnterIdle;
    public UnityEventTransform OnEnterPatrol => _onEnterPatrol;
    public UnityEventTransform OnEnterSeekAndDestroy => _onEnterSeekAndDestroy;
    public CharacterSheet Sheet => _characterSheet;
    public float CurrentShotStopTime { get => _currentShotStopTime; set => _currentShotStopTime = value; }
    public bool Knockingback { get => _knockingback; set => _knockingback = value; }
    public Vector2 KnockbackDestination { get => _knockbackVelocity; set => _knockbackVelocity = value; }

    public bool Melee => _melee;
    public Vector2 DashDirection => _dashDirection;
    
    public SpikesController DamageArea => _damageArea;
    private EAIShotState _shotState = EAIShotState.none;
    public EAIShotState ShotState
    {
        get { return _shotState; }
        set { _shotState = value; }
    }

    public Semaphore CanUseMelee = new Semaphore();

    /// <summary>
    /// Reads Sheet, so it relies on OnLoadCharacter having set _characterSheet first. The callbacks
    /// stop the agent when CanWalk is blocked and restart it on release.
    /// </summary>
    private void Start()
    {
        GetComponent<StatsController>().OnKnockback.AddListener(OnReceiveKnockBack); 
        
        if (Sheet.MeleeWeapon != null)
        {
            _damageArea.SetDamageProperties(Sheet.MeleeWeapon);
        }

        CanWalk.OnBlock.Register(() => {
            _navmeshAgent.isStopped = true;
        });

        CanWalk.OnRelease.Register(() => {
            _navmeshAgent.isStopped = false;
        });

        // Ends any beam effect on death so the visual does not outlive the enemy.
        GetComponent<StatsController>().OnDeath.AddListener(DeleteBeam);
    }

    public void DeleteBeam()
    {
        if(BeamGraphicsEffect != null)
        {
            BeamGraphicsEffect.EndEffect();
        }
    }

    /// <summary>
    /// Stores the sheet and starts aggression at a random value between 0 and max. It sets agent
    /// defaults with rotation turned off, so the agent never rotates the transform, and marks the
    /// entity Started last.
    /// </summary>
    public void OnLoadCharacter(CharacterSheet character)
    {
        _characterSheet = character;
        aggression = character.AggressionConfiguration;
        aggression.current = Random.Range(0f,aggression.max);
        
        NavMeshAgent agent = GetComponent<NavMeshAgent>();
        agent.updateRotation = false;
        agent.speed = _characterSheet.IdleState._movementSpeed;
        agent.stoppingDistance = 0.1f;
        agent.acceleration = 50f;

        _started = true;
    }

    /// <summary>
    /// Writes the agent directly, so it also applies during a dash, where GetSpeed returns 0.
    /// </summary>
    public void SetSpeedMultiplier(float value)
    {
        speedMultiplier = value;
        _navmeshAgent.speed = GetSpeed(CurrentState);
    }

    public void TakeDamage()
    {
        JustTookDamage = true;
    }

    /// <summary>
    /// Also restarts the stop countdown that AISystem uses to release this block.
    /// </summary>
    public void BlockWalk()
    {
        CanWalk.Block(this);
        _currentShotStopTime = _shotStopTime;
    }
    public void ReleaseWalk()
    {
        CanWalk.Release(this);
    }

    /// <summary>
    /// Only records the knockback. AISystem applies it as agent velocity on its next update.
    /// </summary>
    private void OnReceiveKnockBack(Vector2 knockbackVector)
    {
        _knockingback = true;
        _knockbackVelocity = knockbackVector;
    }

    /// <summary>
    /// Switching to dash first makes the movement setters below ignore calls until DashRoutine sets
    /// the state back to idle.
    /// </summary>
    public void StartDashAttackRoutine(Vector2 direction)
    {
        _dashDirection = direction;
        _currentState = EAIState.dash;
        
        StartCoroutine(DashRoutine());
    }

    /// <summary>
    /// Runs three timed phases: anticipation at rest, the dash with the damage area active, and a
    /// stop. Each phase pins the destination to the current position so pathing does not fight the
    /// forced velocity. Melee stays blocked until MeleeCooldown ends, and sprite flipping stays
    /// blocked until this routine finishes.
    /// </summary>
    IEnumerator DashRoutine()
    {
        CanUseMelee.Block(this);
        _animator.StartAttack();
        _animator.CanFlipX.Block(this);

        float anticipationTime = Sheet.DashAnticipation;
        while(anticipationTime > 0)
        {
            anticipationTime -= Time.deltaTime;
            _navmeshAgent.SetDestination(transform.position);
            _navmeshAgent.velocity = Vector3.zero;
            yield return null;
        }

        float dashTime = Sheet.DashTime;
        _animator.AttackLoop();
        _damageArea.gameObject.SetActive(true);
        while(dashTime > 0)
        {
            dashTime -= Time.deltaTime;
            _navmeshAgent.SetDestination(transform.position);
            // AISystem passes a normalized direction, so with DashSpeed 10 and DashTime 0.3 the
            // enemy covers about 3 units.
            _navmeshAgent.velocity = _dashDirection * Sheet.DashSpeed;
            yield return null;
        }

        _animator.EndAttack();
        float stopTime = Sheet.DashStopedTime;

        _damageArea.gameObject.SetActive(false);
        while(stopTime > 0)
        {
            _navmeshAgent.SetDestination(transform.position);
            _navmeshAgent.velocity = Vector3.zero;

            stopTime -= Time.deltaTime;
            yield return null;
        }

        StartCoroutine(MeleeCooldown());
        _animator.CanFlipX.Release(this);
        // Returning to idle reopens the movement setters, and the AI state machine resumes from
        // idle.
        _currentState = EAIState.idle;
    }
    IEnumerator MeleeCooldown()
    {
        float cooldown = Sheet.DashCooldown;
        yield return new WaitForSeconds(cooldown);
        CanUseMelee.Release(this);
    }

    /// <summary>
    /// This and the next three setters do nothing during a dash, so DashRoutine keeps sole control
    /// of the agent.
    /// </summary>
    public void SetDestination(Vector3 destination)
    {
        if(_currentState == EAIState.dash)
        {
            return;
        } 

        _navmeshAgent.SetDestination(destination);
    }

    public void SetVelocity(Vector2 velocity) 
    {
        if(_currentState == EAIState.dash) return; 
        
        _navmeshAgent.velocity = velocity;
    }

    public void SetSpeed(float speed)
    {
        if(_currentState == EAIState.dash) return; 

        _navmeshAgent.speed = speed;
    }

    public void SetStateValues(bool isStoped, Vector2 velocity, float accel, float speed)
    {
        if(_currentState == EAIState.dash) return; 

        _navmeshAgent.isStopped = isStoped;
        _navmeshAgent.velocity = velocity;
        // Acceleration uses the speed from before it is replaced on the next line: a previous
        // speed of 2 with accel 10 gives 20.
        _navmeshAgent.acceleration = _navmeshAgent.speed * accel;
        _navmeshAgent.speed = speed;
    }

    /// <summary>
    /// The countdown started by BlockWalk still runs in AISystem, so the block can end after
    /// _shotStopTime if that is shorter than time.
    /// </summary>
    public void StartMoveBlockingCoroutine(float time)
    {
        moveBlockCoroutine = StartCoroutine(MoveBlockWithTimer(time));
    }

    IEnumerator MoveBlockWithTimer(float time)
    {
        BlockWalk();
        yield return new WaitForSeconds(time);
        ReleaseWalk();
    }
    
    /// <summary>
    /// Returns the sheet speed for the state times speedMultiplier. For example, a patrol speed of
    /// 2 with a multiplier of 1.5 gives 3. Dash and any other state give 0.
    /// </summary>
    public float GetSpeed(EAIState aiState)
    {
        switch(aiState)
        {
            case EAIState.idle: return Sheet.IdleState._movementSpeed*speedMultiplier;
            case EAIState.patrol: return Sheet.PatrolState._movementSpeed*speedMultiplier;
            case EAIState.seekAndDestroy: return Sheet.SeekAndDestroyState._movementSpeed*speedMultiplier;
            default: return 0;
        }
    }

    /// <summary>
    /// Draws only once a sheet is loaded: yellow for the patrol radius and red for the
    /// seek-and-destroy radius, both centered on the entity.
    /// </summary>
    private void OnDrawGizmos() 
    {
        if(Sheet == null) return;

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, Sheet.PatrolState.AreaRadius);
        
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, Sheet.SeekAndDestroyState.AreaRadius);

        Gizmos.color = Color.white;

        Gizmos.color = Color.white;
    }

    public enum EAIShotState{anticipation, shoting, pauseAfterShot, none, chargingBeam}
}
