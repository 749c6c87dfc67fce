/*
 * Portal with a one-shot guard. ActivatePortal works once, until ResetAnimation re-arms it: it
 * stops the player, plays the enter sound, fires the "Active" trigger and raises
 * PlayerEnteredPortal for LevelManager. ResetAnimation plays the same sound and fires the "Start"
 * trigger.
 */
using Frictionless;
using MessageTypes;
using UnityEngine;

/// <summary>
/// Activate animation for portal and moves the player to the next section
/// </summary>
public class PortalController : MonoBehaviour
{
    private Animator _animator;

    private bool _canBeActivate = true;
    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    public void ActivatePortal()
    {
        // Later activations are ignored until a reset, so one entry moves the level forward by
        // only one section.
        if (!_canBeActivate)
            return;
        _canBeActivate = false;

        GameplaySceneInitializer.Instance.PlayerData.Movement.SetMovementDirection(Vector2.zero);
        SoundConfiguration.PlaySound(SoundConfiguration.EnterPortal, gameObject);
        _animator.SetTrigger("Active");
        ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage(new PlayerEnteredPortal());
    }

    public void ResetAnimation()
    {
        _canBeActivate = true;
        SoundConfiguration.PlaySound(SoundConfiguration.EnterPortal, gameObject);
        _animator.SetTrigger("Start");
    }
}
