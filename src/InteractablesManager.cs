/*
 * Keeps the list of interaction behaviours in the scene. A router message replaces the whole list
 * with the one it carries, and each InteractionBehaviour adds itself on Start.
 */
using Frictionless;
using System.Collections.Generic;
using UnityEngine;

public class InteractablesManager : MonoBehaviour
{
    [SerializeField] private List<InteractionBehaviour> _interactables;

    private void Awake()
    {
        ServiceFactory.Instance.Resolve<MessageRouter>().AddHandler<MessageTypes.InteractablesInstantiated>(x =>
        {
            RegisterInteractables(x.interactionBehaviours);
        });
    }
    public void OnInteractionPressed()
    { }

    private void RegisterInteractables(List<InteractionBehaviour> interactionBehaviours)
    {
        _interactables = interactionBehaviours;
    }

    /// <summary>
    /// Ignores an interaction that is already in the list.
    /// </summary>
    public void AddInteraction(InteractionBehaviour interaction)
    {
        if (!_interactables.Contains(interaction))
            _interactables.Add(interaction);
    }

}
