namespace Priritia.Common.SharedLibrary.SystemInfo
{
    /// <summary>
    /// Shared by the program info classes. Each keeps its own retry date, so each probes the
    /// registry at most once per 30 seconds.
    /// </summary>
    public class SystemInfoConst
    {
        /// <summary>Retry delay expressed in seconds.</summary>
        internal const int RetryDelayInSeconds = 30;
    }
}
