namespace MessageTypes
{
    /// <summary>
    /// Message carrying one float, intensity, and nothing else.
    /// </summary>
    public struct OnScreenShake
    {
        public float intensity;
    }
}
