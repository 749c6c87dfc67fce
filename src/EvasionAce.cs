/*
 * Runs one character's evasion as a timed sequence. First comes a short slowed-down phase in which
 * the character cannot act, then a five-second invulnerable phase with a looping particle and a
 * pulsing sprite alpha. Perform starts the EvasionEnd coroutine on the controller, which in turn
 * starts EffectEnd. The particles are created once in the constructor as children of the
 * controller.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class EvasionAce : EvasionBase
{
    private ParticleSystem _startParticle;
    private ParticleSystem _loopParticle;
    private ParticleSystem _endParticle;

    float _animationDuration = 1f;
    float _effectDuration = 5f;

    float _startAnimationTime = 0.47f;
    float _endAnimationTime = 0.21f;

    public EvasionAce(EvasionController controller) : base(controller)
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
        if (_startParticle != null)
        {
            _startParticle.Play();
        }

        _controller.StartCoroutine(EvasionEnd());
    }

    IEnumerator EvasionEnd()
    {
        _controller.Data.WeaponGraphics.ShowWeapon.Block("Evasion");

        _controller.Data.BlockCharacter("EvasionBlock");
        // The slow-down lasts _startAnimationTime plus _endAnimationTime (0.47 + 0.21 = 0.68 s of
        // WaitForSeconds time) before ResetSpeed.
        TimeController.SlowDown();

        yield return new WaitForSeconds(_startAnimationTime);

        _loopParticle.Play();

        // Runs in parallel with the rest of this coroutine. Invulnerability starts here, 0.47 s
        // in, and outlasts the character block by about 4.8 s.
        _controller.StartCoroutine(EffectEnd());
        _controller.EndEvasionAnimation.Invoke();

        yield return new WaitForSeconds(_endAnimationTime);

        TimeController.ResetSpeed();        

        // FadeOut and FadeIn start each other through OnComplete, pulsing alpha between 0.5 and
        // 0.9 until EffectEnd calls DOKill and fades back to full opacity.
        FadeOut();

        _controller.Data.ReleaseCharacter("EvasionBlock");
        _controller.Data.WeaponGraphics.ShowWeapon.Release("Evasion");

        OnEvasionEnd.Invoke();
    }

    IEnumerator EffectEnd()
    {
        _controller.Data.Stats.Invulnerable.Block("Evasion");
        yield return new WaitForSeconds(_effectDuration);

        _controller.Data.Animation.SpriteRenderer.DOKill();
        _controller.Data.Animation.SpriteRenderer.DOFade(1, 0.3f);

        _loopParticle.Stop();

        _controller.Data.Stats.Invulnerable.Release("Evasion");
    }

    void FadeOut()
    {
        _controller.Data.Animation.SpriteRenderer.DOFade(0.5f, 0.5f).OnComplete(FadeIn);
    }

    void FadeIn()
    {
        _controller.Data.Animation.SpriteRenderer.DOFade(0.9f, 0.5f).OnComplete(FadeOut);
    }
}
