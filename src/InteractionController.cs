/*
 * Tracks objects inside this trigger by instance id, starting an interaction on enter and ending
 * it on exit.
 */
using System.Collections.Generic;
using UnityEngine;

public class InteractionController : MonoBehaviour
{
    private Dictionary<int, InteractionInstance> _interactions = new Dictionary<int, InteractionInstance>();
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Each entering object must carry an InteractionBehaviour and must leave before entering
        // again, since Dictionary.Add throws on a repeated id.
        InteractionInstance _interactionInstance = new InteractionInstance(collision.gameObject);
        _interactionInstance.InteractionBehaviour.StartInteraction();
        _interactions.Add(collision.gameObject.GetInstanceID(), _interactionInstance);

    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        int id = collision.gameObject.GetInstanceID();
        if (_interactions.ContainsKey(id) )
        {
            _interactions[id].InteractionBehaviour.KillInteraction();
            _interactions.Remove(id);
        }
    }
}
