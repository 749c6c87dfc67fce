/*
 * Pairs an entered object with its InteractionBehaviour, looked up once when the instance is
 * built.
 */
using UnityEngine;

public class InteractionInstance
{
    private GameObject _interactiveObj;
    private InteractionBehaviour _interactionBehaviour;

    public InteractionInstance(GameObject interactiveObj)
    {
        _interactionBehaviour = interactiveObj.GetComponent<InteractionBehaviour>();
        _interactiveObj = interactiveObj;
    }

    public InteractionBehaviour InteractionBehaviour => _interactionBehaviour;
}
