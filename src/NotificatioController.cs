using UnityEngine;

/// <summary>
/// Badge telling that something can be done. TurnOn(true) fades it in instead of showing it at
/// once.
/// </summary>
public class NotificatioController : MonoBehaviour
{
    [SerializeField] private GameObject _badge;
    [SerializeField] private CanvasGroupAlphaAnimator _alphaAnimator;

    public void TurnOn(bool fadeIn)
    {
        _badge.SetActive(true);

        if (fadeIn)
        {
            _alphaAnimator.FadeIn();
        }
    }

    public void TurnOff()
    {
        _badge.SetActive(false);
    }
}
