namespace MessageTypes
{
    /// <summary>
    /// Empty message struct, used purely as a signal by type.
    /// </summary>
    public struct PlayerEnteredPortal
    {
    }
}
