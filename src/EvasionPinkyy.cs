/*
 * An evasion in which the character dashes while it cannot take damage and carries a damage-area
 * object, then recovers after a short pause. The constructor creates the character's optional
 * start, loop and end particles under the controller and leaves them stopped. Perform blocks
 * weapon display and damage intake under the key "Evasion", spawns the area and starts the dash.
 * When the dash's push ends, EndEvasion runs on the controller: it releases both blocks under the
 * same key, raises OnEvasionEnd and destroys the area.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EvasionPinkyy : EvasionBase
{
    /// <summary>
    /// Seconds between the end animation starting and the blocks being released; damage stays
    /// blocked for this whole pause.
    /// </summary>
    private float _postEvasionPause = 0.23f;    
    private GameObject _damageArea;
    private ParticleSystem _startParticle;
    private ParticleSystem _loopParticle;
    private ParticleSystem _endParticle;
    
    public EvasionPinkyy(EvasionController controller) : base(controller)
    {
        if (_controller.Character.StartParticle != null)
        {
            _startParticle = GameObject.Instantiate(_controller.Character.StartParticle, controller.transform).GetComponent<ParticleSystem>();
            _startParticle.transform.localPosition = new Vector3(0f,0.2f);
            _startParticle.Stop();
        }

        if (_controller.Character.LoopParticle != null)
        {
            _loopParticle = GameObject.Instantiate(_controller.Character.LoopParticle, controller.transform).GetComponent<ParticleSystem>();
            _loopParticle.transform.localPosition = Vector3.up;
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
        _controller.Data.WeaponGraphics.ShowWeapon.Block("Evasion");
        _controller.Data.CanTakeDamage.Block("Evasion");
        // Parented to the controller at zero offset, so the area follows the dash.
        _damageArea = GameObject.Instantiate(_controller.Character.EvasionSpecialObject, _controller.transform);
        _damageArea.transform.localPosition = Vector3.zero;
        // Until the push ends, both "Evasion" blocks stay held and the area stays alive.
        _controller.Data.Movement.Dash().OnPushEnd.AddListener(() => { ExecuteEvasionEnd(); });
    }
    
    private void ExecuteEvasionEnd()
    {
        // Started on the controller because this class is not a MonoBehaviour and cannot run
        // coroutines itself.
        _controller.StartCoroutine(EndEvasion());
    }

    private IEnumerator EndEvasion()
    {
        _controller.EndEvasionAnimation.Invoke();

        yield return new WaitForSeconds(_postEvasionPause);
        _controller.Data.CanTakeDamage.Release("Evasion");
        _controller.Data.WeaponGraphics.ShowWeapon.Release("Evasion");
        OnEvasionEnd.Invoke();
        GameObject.Destroy(_damageArea);
        yield return new WaitForSeconds(1f);
    }
}
