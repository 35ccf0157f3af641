namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries
{
    /// <summary>
    /// Timing values shared by the interface implementations.
    /// </summary>
    internal static class XSeriesConstants
    {
        /// <summary>
        /// Pause between two polls of a running instrument command [ms].
        /// </summary>
        public const int WAIT_TIME_ONE_SECOND_MS = 1000;
    }
}
