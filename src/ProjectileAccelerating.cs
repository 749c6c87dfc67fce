/*
 * Moves a projectile at a speed shaped by an animation curve over a fixed lifetime, then stops it.
 */
using UnityEngine;

public class ProjectileAccelerating : ProjectileDefault
{
    [Header("Acceleration Fields")]
    [SerializeField] private AnimationCurve _acceleration;
    [SerializeField] private float _maxDuration;

    protected float _timeCount;

    public override void StartBehaviour(DamageInfo damageInfo, Vector2 origin, Vector2 direction)
    {
        base.StartBehaviour(damageInfo, origin, direction);
        // Resetting here makes every StartBehaviour call begin the curve again from zero.
        _timeCount = 0f;
    }

    public override void Update()
    {
        if (!_started)
        {
            return;
        }


        // The curve is sampled at elapsed/_maxDuration. For example, 0.25 s into a 1 s life reads
        // the curve at 0.25, and _speed is multiplied by that value.
        _rigidbody.velocity = Direction.normalized * _acceleration.Evaluate(_timeCount / _maxDuration) * _speed;

        base.Update();

		_timeCount += Time.deltaTime;

        if (_timeCount >= _maxDuration)
        {
            StopBehaviour();
        }

    }
}
