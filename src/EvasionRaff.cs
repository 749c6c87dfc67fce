/*
 * A push-out evasion: the character is blocked, a start animation plays, and a growing circle
 * around the character knocks back enemies and stops ranged projectiles. EvasionEnd drives the
 * timing on the controller. After 0.1 s it starts the loop particle and CollisionRoutine. After a
 * further 0.19 s it stops that routine, releases the character and the weapon display, plays the
 * end particle and raises OnEvasionEnd. _currenRadius is shared by CollisionRoutine, EvasionEnd,
 * which resets it, and DrawGizmos, which draws it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;

public class EvasionRaff : EvasionBase
{
    // The distance from the character that the effect will reach, in Units.
    private float _effectRadius = 3f;
    /// <summary>
    /// Radius the growing circle has reached so far; set to 0 when the evasion ends, so the gizmo
    /// disappears.
    /// </summary>
    private float _currenRadius;

    // The amount of push force applied to each object.
    private float _pushForce = 25f;

    private float _evasionAnimationStartTime = 0.1f;
    private float _evasionAnimationTime = 0.31f;
    /// <summary>
    /// Length of the push window. CollisionRoutine scales its growth to this value, so changing it
    /// changes both how long the push lasts and how fast the radius grows.
    /// </summary>
    private float _evasionAnimationEndTime = 0.19f;
    
    // Particle Effects
    private Animator _startParticle;
    private ParticleSystem _loopParticle;
    private ParticleSystem _endParticle;

    public EvasionRaff(EvasionController controller) : base(controller)
    {
        if (_controller.Character.StartParticle != null && _startParticle == null)
        {
            // Parented to the sprite renderer rather than the controller, so the blast follows the
            // sprite's transform.
            _startParticle = GameObject.Instantiate(_controller.Character.StartParticle, _controller.Data.Animation.SpriteRenderer.transform).GetComponent<Animator>();
            _startParticle.name = "KeytarBlast";
        }

        if (_controller.Character.LoopParticle != null)
        {
            _loopParticle = GameObject.Instantiate(_controller.Character.LoopParticle, controller.transform).GetComponent<ParticleSystem>();
            _loopParticle.transform.localPosition = Vector3.zero;
            _loopParticle.Stop();
        }
            
        if (_controller.Character.EndParticle != null)
        {
            _endParticle = GameObject.Instantiate(_controller.Character.EndParticle, controller.transform).GetComponent<ParticleSystem>();
            _endParticle.transform.localPosition = Vector3.zero;
            _endParticle.Stop();
        }
    }

    public override void Perform()
    {
        _controller.Data.BlockCharacter("Evasion");
        
        if (_startParticle != null)
        {
            _startParticle.Play("EvadeLoop");
        }

        _controller.StartCoroutine(EvasionEnd());
    }

    private IEnumerator EvasionEnd()
    {
        _controller.Data.WeaponGraphics.ShowWeapon.Block("Evasion");
        yield return new WaitForSeconds(_evasionAnimationStartTime);
        if (_controller.Character.LoopParticle != null && _loopParticle != null)
        {
            _loopParticle.Play();
        }

        // Kept in a field so the same routine instance can be stopped once the window ends.
        _collisionRoutine = _controller.StartCoroutine(CollisionRoutine());
        _controller.EndEvasionAnimation.Invoke();
        yield return new WaitForSeconds(_evasionAnimationEndTime);
        _controller.Data.ReleaseCharacter("Evasion");
        if (_endParticle != null)
        {
            _endParticle.Play();
        }

        _currenRadius = 0;
        
        // CollisionRoutine loops forever, so this stop is the only thing that ends the push.
        _controller.StopCoroutine(_collisionRoutine);

        OnEvasionEnd.Invoke();
        _controller.Data.WeaponGraphics.ShowWeapon.Release("Evasion");
    }

    private Coroutine _collisionRoutine;

    /// <summary>
    /// Grows the circle by one step each 0.05 s tick and checks for overlaps. The colliders list
    /// makes each collider react at most once per evasion, even though later, larger circles
    /// overlap it again. A collider with no registered HitCollider is treated as a projectile and
    /// has its behaviour stopped.
    /// </summary>
    private IEnumerator CollisionRoutine()
    {
        _currenRadius = 0f;
        float time = 0;
        float tickSize = 0.05f;
        
        List<Collider2D> colliders = new List<Collider2D>();
        
        while (true)
        {
            time += tickSize;
            // With a 0.05 tick and a 0.19 window, time is divided by 0.14. The radius is about
            // 1.07 at time 0.05 and 2.14 at 0.10, and reaches 3 at 0.15, because Mathf.Lerp clamps
            // t to 1.
            _currenRadius = Mathf.Lerp(0f, _effectRadius, (time) / (_evasionAnimationEndTime - tickSize));
            // raise effect radius until B effect radius is reached. Each tick checks before it
            // waits, so the full radius is checked one tick before the routine is stopped.
            
            foreach (Collider2D c in Physics2D.OverlapCircleAll(_controller.transform.position, _currenRadius,
                LayerMask.GetMask("RangedProjectiles", "Enemy")))
            {
                if (colliders.Contains(c))
                {
                    continue;
                }
                
                colliders.Add(c);
                HitCollider hit = CollisionSystem.Instance.GetHitCollider(c);

                if (hit != null)
                {
                    // The push is 25 along the unit vector from the character to the target, so
                    // nearer and farther targets get the same strength.
                    hit.Data.Stats.ApplyKnockback(
                        (hit.transform.position - _controller.transform.position).normalized * _pushForce);
                }
                else
                {
                    c.GetComponent<ProjectileBase>().StopBehaviour();
                }
            }
            yield return new WaitForSeconds(tickSize);
        }
    }

    public override void DrawGizmos()
    {
        // The circle is drawn half transparent, and the color is reset to white afterwards so
        // later gizmos are not tinted.
        Gizmos.color = new Color(1f, 1f, 1f, 0.5f);
        Gizmos.DrawSphere(_controller.transform.position, _currenRadius);
        Gizmos.color = Color.white;
    }
}
