/*
 * Steers a NavMeshAgent toward a target Transform every frame and reports the agent's velocity
 * through _onMove. While a target is set, Update aims at a point _stopDistance short of the
 * target, on the line back to this object. If BlitzHelpers.CanSeeTarget reports that point blocked
 * by the wall mask, Update aims at the target itself. Clearing the target sends the agent back to
 * its start. OnLoadCharacter overrides speed and stop distance from a CharacterSheet.
 */
using UnityEngine;
using UnityEngine.AI;

public class AIMovementController : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private Transform _target;
    private Transform Target
    {
        get => _target;
        set
        {
            _target = value;
            if (_target == null)
            {
                _navMeshAgent.SetDestination(_startPosition);
            }
        }
    }

    [SerializeField]
    private NavMeshAgent _navMeshAgent;
    [SerializeField]
    private float _speed = 2;
    [SerializeField]
    private float _acceleration = 100;
    [SerializeField]
    private float _stopDistance = 5;
    private bool _isTargetOnSight = false;
    private Transform _transform;
    private Vector3 _targetPosition;
    private Vector3 _startPosition;
    [SerializeField]
    private LayerMask _wallMask;

    [SerializeField]
    private UnityEventVector2 _onMove;

    public void OnLoadCharacter(CharacterSheet character)
    {
        _speed = character.MovementSpeed;
        _stopDistance = character.StopDistance;
        _navMeshAgent.speed = _speed;
    }

    private void OnValidate()
    {
        _startPosition = transform.position;
    }
    private void Awake()
    {
        _transform = transform;
        _startPosition = _transform.position;
        // The agent moves the transform but is kept from rotating it.
        _navMeshAgent.updateRotation = false;
        _navMeshAgent.speed = _speed;
        _navMeshAgent.acceleration = _acceleration;
    }

    private void Update()
    {
        if (Target == null)
        {
            return;
        }

        // Example: target at (0,0), this object at (10,0) and _stopDistance 5 give point (5,0).
        Vector3 point = Target.position + (_transform.position - Target.position).normalized * _stopDistance;
        if (BlitzHelpers.CanSeeTarget(Target.position, point, _wallMask).Result)
        {
            _targetPosition = point;
        }
        else
        {
            _targetPosition = Target.position;
        }

        _navMeshAgent.SetDestination(_targetPosition);

        // The agent's Vector3 velocity converts implicitly to the event's Vector2, dropping z.
        _onMove.Invoke(_navMeshAgent.velocity);
    }

    public void SetTarget(Transform target)
    {
        Target = target;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(1, 0, 0, 0.3f);
        Gizmos.DrawLine(transform.position, _targetPosition);
        Gizmos.DrawSphere(_targetPosition, 0.2f);
        Gizmos.color = Color.white;
    }

    public void SetTargetVision(bool vision)
    {
        _isTargetOnSight = vision;
    }
}
