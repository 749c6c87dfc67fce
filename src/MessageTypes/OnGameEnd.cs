namespace MessageTypes
{
    /// <summary>
    /// Message struct without fields; receiving it is the whole information.
    /// </summary>
    public struct OnGameEnd
    {
    }
}
