/*
 * Hides the step effect objects when the player enters a portal and shows them again once the
 * section camera transition finishes. Start registers handlers for both messages with the
 * MessageRouter, and both handlers route to ToggleStepParticle. That method is public, so other
 * code can toggle the effects directly.
 */
using UnityEngine;
using Frictionless;

public class CharacterExtraEffects : MonoBehaviour
{
    [SerializeField] private GameObject[] _stepEffects;
    [SerializeField] private GameObject[] _changeDirectionEffect;
    [SerializeField] private GameObject[] _stopEffect;

    private Vector2 _movementDirection;

    private void Start()
    {
        ServiceFactory.Instance
            .Resolve<MessageRouter>()
            .AddHandler<MessageTypes.PlayerEnteredPortal>(OnPlayerEnterPortal);
        ServiceFactory.Instance
            .Resolve<MessageRouter>()
            .AddHandler<MessageTypes.OnFinishedSectionCameraTransition>(OnFinishedCameraTransition);
    }

    private void OnPlayerEnterPortal(MessageTypes.PlayerEnteredPortal message)
    {
        ToggleStepParticle(false);
    }
    private void OnFinishedCameraTransition(MessageTypes.OnFinishedSectionCameraTransition message)
    {
        ToggleStepParticle(true);
    }

    private void SetMovementDirection(Vector2 direction)
    {

    }

    public void ToggleStepParticle(bool active)
    {
        // Null slots in the array are skipped, so empty inspector entries do no harm.
        for (int i = 0; i < _stepEffects.Length; i++)
        {
            if (_stepEffects[i] != null)
            {
                _stepEffects[i].SetActive(active);
            }
        }
    }
}
