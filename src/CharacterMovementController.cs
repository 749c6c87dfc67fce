/*
 * Moves a 2D character by writing its rigidbody velocity every frame, either from the last input
 * direction or from active pushes such as a dash. PushController holds the live PushData entries,
 * sums their forces and drops each one once it falls below the stop tolerance, firing its
 * OnPushEnd first. The CanMove gate only decides whether input counts; push force applies whether
 * or not the gate is free.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterMovementController : MonoBehaviour
{
    [SerializeField]private CharacterDataController _data;    
    
    [SerializeField]
    private float _characterSpeed = 6f;
    [SerializeField]
    private Rigidbody2D _rigidBody;
    [SerializeField]
    private UnityEventVector2 _onMove;

    [Header("Dash")]
    [SerializeField]
    private float _dashForce = 20f;
    [SerializeField]
    private float _dashTime = .5f;
    [SerializeField]
    private float _dashDecay = 10f;    

    private bool _moving;
    
    private Vector2 _movementDirection = Vector2.right;
    private float speedMultiplier = 1f;
    private PushController _push = new();

    public bool Moving => _moving;

    public PushController Push => _push;
    public Vector2 Velocity => _rigidBody.velocity;

    /// <summary>
    /// Kept non-zero, so a dash still has a direction when the character is standing still.
    /// </summary>
    private Vector2 _lastValidMovementDirection = Vector2.right;

    public void SetMovementDirection(Vector2 direction)
    {
        if (direction != Vector2.zero)
        {
            _lastValidMovementDirection = direction;
        }

        // The direction is not normalized here, so its length scales the speed.
        _movementDirection = direction;
        UpdateMovementState();
    }

    private void Update()
    {
        Push.Tick(Time.deltaTime);
        if (_data.CanMove.Free)
        {
            // Any active push replaces input movement entirely instead of adding to it.
            _rigidBody.velocity = _push.HavePushes ? (Vector2)_push.PushForce : _movementDirection * _characterSpeed * speedMultiplier;
        }
        else
        {            
            // While movement is blocked, only pushes move the body; with none, the sum is zero and
            // the body stops.
            _rigidBody.velocity = _push.PushForce;
        }

        _onMove.Invoke(_movementDirection);
    }

    public PushData Dash()
    {
        return _push.Push(_lastValidMovementDirection, _dashForce, _dashDecay, _dashTime);
    }

    void UpdateMovementState()
    {
        // Both checks use 0.001, so a direction shorter than that does not count as moving.
        if (_moving)
        {
            if (_movementDirection.magnitude <= 0.001f)
            {
                _moving = false;
            }
        }
        else
        {
            if (_movementDirection.magnitude >= 0.001f)
            {
                _moving = true;
            }
        }        
    }

    public void SetSpeedMultiplier(float value)
    {
        speedMultiplier = value;
    }
}

public class PushController
{
    private List<PushData> _pushes = new();

    private Vector3 _pushForce = new();
    public bool HavePushes => _pushes.Count > 0;
    public Vector3 PushForce
    {
        get
        {
            _pushForce = Vector3.zero;

            // Recomputed on every read by summing the live pushes, so two equal and opposite
            // pushes cancel to zero.
            foreach (PushData push in _pushes)
            {
                _pushForce += push.CurrentForce;
            }

            return _pushForce;
        }
    }

    public PushData Push(Vector3 direction, float force, float decayRate, float directForceTime)
    {
        PushData data = new(direction, force, decayRate, directForceTime);
        _pushes.Add(data);

        return data;
    }

    public void Tick(float deltaTime)
    {
        // Runs backwards so that removing an entry does not shift the ones still to be visited.
        for (int i = _pushes.Count - 1; i >= 0; i--)
        {
            PushData push = _pushes[i];
            push.Tick(deltaTime);

            if (!push.Valid)
            {
                // Fires before removal; EvasionJimmy listens here to end its evasion.
                push.OnPushEnd.Invoke();
                _pushes.Remove(push);

                continue;
            }
        }
    }
}

public class PushData
{
    private Vector3 _currentForce;
    private float _decayRate;
    private float _directForceTime;
    private float _lifetime;

    /// <summary>
    /// A push ends once its force, decaying after directForceTime, drops below 0.1.
    /// </summary>
    public bool Valid => _currentForce.magnitude >= BlitzConstants.STOP_PUSH_TOLERANCE;
    public Vector3 CurrentForce => _currentForce;
    public UnityEventVoid OnPushEnd;

    public PushData(Vector3 direction, float force, float decayRate, float directForceTime)
    {
        OnPushEnd = new();

        // Direction is normalized, so force alone sets the strength; a dash with force 20 starts
        // at magnitude 20.
        _currentForce = direction.normalized * force;
        _decayRate = decayRate;
        _directForceTime = directForceTime;
    }

    public void Tick(float deltaTime)
    {
        _lifetime += deltaTime;

        // Force stays constant for directForceTime, then shrinks linearly by decayRate per second.
        // With the dash defaults (20, 0.5 s, 10), it holds 20 for half a second and reaches zero 2
        // seconds after that.
        if (_lifetime >= _directForceTime)
        {
            _currentForce = Vector3.MoveTowards(_currentForce, Vector3.zero, _decayRate * deltaTime);
        }
    }
}
