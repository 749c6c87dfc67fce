/*
 * Fades a CanvasGroup's alpha toward fully shown or fully hidden with a coroutine, keeping the
 * running value in _currentAlpha so a new fade starts from wherever the last one stopped. Every
 * public entry point stops the stored coroutine first, so no two fades write the alpha at once.
 * Blink fades in and then chains a fade out from inside the coroutine.
 */
using UnityEngine;
using System.Collections;

public class CanvasGroupAlphaAnimator : MonoBehaviour
{
    [SerializeField] private float _fadeInSpeed = 0;
    [SerializeField] private float _fadeOutSpeed = 0;
    [SerializeField] private bool _startHiden = false;
    [SerializeField] private CanvasGroup _canvasGroup;

    private Coroutine _animationRoutine;
    /// <summary>
    /// Starts at 1 (visible). Start drops it to 0 only when _startHiden is set.
    /// </summary>
    private float _currentAlpha = 1;

    private void Start()
    {
        if (_startHiden)
        {
            _currentAlpha = 0;
            _canvasGroup.alpha = 0;
        }
    }

    public void Show()
    {
        // Clearing the flag matters if Show runs before Start, since Start would otherwise hide
        // the group again.
        _startHiden = false;
        if (_animationRoutine != null)
            StopCoroutine(_animationRoutine);
        _currentAlpha = 1;
        _canvasGroup.alpha = 1;
    }

    public void FadeIn()
    {
        if (_animationRoutine != null)
            StopCoroutine(_animationRoutine);
        _animationRoutine = StartCoroutine(AlphaAnimation(1, _fadeInSpeed));
    }

    public void FadeOut()
    {
        if (_animationRoutine != null)
            StopCoroutine(_animationRoutine);
        _animationRoutine = StartCoroutine(AlphaAnimation(0, _fadeOutSpeed));
    }

    public void Blink()
    {
        if (_animationRoutine != null)
            StopCoroutine(_animationRoutine);
        _animationRoutine = StartCoroutine(AlphaAnimation(1, _fadeInSpeed, true));
    }

    private IEnumerator AlphaAnimation(float targetAlpha, float speed, bool goOutAfter = false)
    {
        while (!Mathf.Approximately(_currentAlpha, targetAlpha))
        {
            // Each frame closes a fixed fraction of the remaining gap, so the fade slows as it
            // nears the target. For example, speed 5 at 60 fps gives t ≈ 0.083, taking alpha 0 to
            // about 0.083 and then about 0.16. When deltaTime * speed reaches 1 or more, Lerp
            // clamps t and jumps straight to the target.
            _currentAlpha = Mathf.Lerp(_currentAlpha, targetAlpha, Time.deltaTime * speed);
            _canvasGroup.alpha = _currentAlpha;
            yield return null;
        }

        // _animationRoutine still holds this coroutine here, so FadeOut stops it and stores the
        // new fade-to-0 routine in its place.
        if (goOutAfter)
            FadeOut();
    }
}
