namespace SelbeLia.RT
{
    /// <summary>
    /// Versions of the native runtime (RTManager.DllVersion, read from its debug manager) from
    /// which a feature is used.
    /// </summary>
    public static class RuntimeConsts
    {
        /// <summary>
        /// Distributed targets (pins read from other computers) need a runtime that reports a
        /// version; without the debug manager the version is 0 and they stay off.
        /// </summary>
        public const int DLLVersionForMeasurementSystemMode = 1;
    }
}
