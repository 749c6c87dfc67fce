/*
 * Implements a dash evasion. Perform plays the start and loop particles, mirrored to the sprite's
 * facing, blocks damage and starts a dash push; the end of that push triggers EndEvasion.
 * EndEvasion stops the loop, plays the end particle behind the sprite, restores damage after a
 * short pause and invokes OnEvasionEnd.
 */
using System.Collections;
using UnityEngine;

public class EvasionJimmy : EvasionBase
{
    private ParticleSystem _startParticle;
    private ParticleSystem _loopParticle;
    private ParticleSystem _endParticle;

    private float _postEvasionPause = 0.23f;

    public EvasionJimmy(EvasionController controller) : base(controller)
    {
        Init();
    }

    private void Init()
    {
        if (_controller.Character.StartParticle != null)
        {
            _startParticle = GameObject.Instantiate(_controller.Character.StartParticle, _controller.transform).GetComponent<ParticleSystem>();
            _startParticle.transform.localPosition = new Vector3(0, 0.2f);
            _startParticle.Stop();
        }

        if (_controller.Character.LoopParticle != null)
        {
            _loopParticle = GameObject.Instantiate(_controller.Character.LoopParticle, _controller.transform).GetComponent<ParticleSystem>();
            _loopParticle.transform.localPosition = Vector3.up;
            _loopParticle.Stop();
        }

        if (_controller.Character.EndParticle != null)
        {
            _endParticle = GameObject.Instantiate(_controller.Character.EndParticle, _controller.transform).GetComponent<ParticleSystem>();
            _endParticle.transform.localPosition = Vector3.zero;
            _endParticle.Stop();
        }
    }

    public override void Perform()
    {
        // An x scale of -1 mirrors the particle when the sprite is flipped.
        _startParticle.transform.localScale = _controller.Data.Animation.FlipX ? new Vector3(-1, 1, 1) : new Vector3(1, 1, 1);
        _startParticle.Play();

        _controller.Data.CanTakeDamage.Block("Evasion");

        _loopParticle.transform.localScale = _controller.Data.Animation.FlipX ? new Vector3(-1, 1, 1) : new Vector3(1, 1, 1);
        // One below the sprite's sorting order, so the trail draws behind the character.
        _loopParticle.GetComponent<ParticleSystemRenderer>().sortingOrder = _controller.Data.Animation.SpriteRenderer.sortingOrder - 1;
        _loopParticle.Play();

        // Damage stays blocked for the whole dash, however long its push lasts, plus
        // _postEvasionPause.
        _controller.Data.Movement.Dash().OnPushEnd.AddListener(()=> ExecuteEvasionEnd());
    }

    void ExecuteEvasionEnd()
    {
        _controller.StartCoroutine(EndEvasion());
    }

    IEnumerator EndEvasion()
    {
        _controller.EndEvasionAnimation.Invoke();

        _loopParticle.Stop();

        _endParticle.GetComponent<ParticleSystemRenderer>().sortingOrder = _controller.Data.Animation.SpriteRenderer.sortingOrder - 1;
        _endParticle.Play();

        yield return new WaitForSeconds(_postEvasionPause);

        // Damage comes back 0.23 s after the dash ends, and OnEvasionEnd fires right after. The
        // end particle keeps playing for one more second.
        _controller.Data.CanTakeDamage.Release("Evasion");

        OnEvasionEnd.Invoke();   

        yield return new WaitForSeconds(1);

        _endParticle.Stop();
    }
}
