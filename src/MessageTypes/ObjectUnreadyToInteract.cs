namespace MessageTypes
{
    /// <summary>
    /// Empty message struct with no data beyond its type.
    /// </summary>
    public struct ObjectUnreadyToInteract
    {
    }
}
