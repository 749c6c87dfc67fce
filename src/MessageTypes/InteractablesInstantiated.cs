using System.Collections.Generic;

namespace MessageTypes
{
    /// <summary>
    /// Message carrying a List of InteractionBehaviour, passed by reference with the struct.
    /// </summary>
    public struct InteractablesInstantiated
    {
        public List<InteractionBehaviour> interactionBehaviours;
    }
}
