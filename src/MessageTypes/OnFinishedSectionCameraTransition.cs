namespace MessageTypes
{
    /// <summary>
    /// Field-less message struct, meaningful only by being sent.
    /// </summary>
    public struct OnFinishedSectionCameraTransition
    {
    }
}
