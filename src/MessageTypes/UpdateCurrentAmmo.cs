namespace MessageTypes
{
    /// <summary>
    /// Message carrying two plain ints, current and max, with no checks.
    /// </summary>
    public struct UpdateCurrentAmmo
    {
        public int current;
        public int max;
    }
}
