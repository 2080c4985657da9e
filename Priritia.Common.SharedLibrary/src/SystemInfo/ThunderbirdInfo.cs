using System;
using Priritia.Common.SharedLibrary.System.Registry;

namespace Priritia.Common.SharedLibrary.SystemInfo
{
    /// <summary>
    /// Gives information about the thunderbird messaging.
    /// </summary>
    public class ThunderbirdInfo : MozillaInfo
    {
        // Avoid multiple calls to registry classes by updating the retry date.
        private static DateTime s_retryDate = DateTime.MinValue;

        /// <summary>
        /// Passed as the subkey to the inherited GetVersion helper for every base key probed.
        /// </summary>
        private const string ThunderbirdKey = "Mozilla Thunderbird";
        /// <summary>
        /// Set only through the out parameter of the probes below, so the last probe run decides
        /// its value.
        /// </summary>
        private static string s_version;
        private static bool s_isInstalled;

        #region Public Static Properties
        /// <summary>
        /// Gets the version of thunderbird in Mm or Mm.nn where M is the major number, m
        /// is the minor number and n is the micro/engineering number.</summary>
        public static string GetVersion()
        {
            // Same 30-second cache as ChromeInfo, but with separate fields, so the two browsers
            // expire independently.
            if (DateTime.Now > s_retryDate)
            {
                // Check if thunderbird is installed.
                var isInstalled = Is64Installed();
                if (!isInstalled)
                {
                    isInstalled = Is32Installed();
                }
                // By default, update on retry delay.
                s_retryDate = DateTime.Now.AddSeconds(SystemInfoConst.RetryDelayInSeconds);
                s_isInstalled = isInstalled;
                // Skips reading s_version. After a failed probe it has already been reset through
                // the out parameters.
                if (!isInstalled)
                {
                    return null;
                }
            }
            return s_version;
        }
        /// <summary>
        /// Gets a value indicating whether Thunderbird is installed.
        /// </summary>
        public static bool IsInstalled()
        {
            // Shares s_retryDate with GetVersion, so either call refreshes the cached state for
            // both.
            if (DateTime.Now > s_retryDate)
            {
                // Check if thunderbird is installed.
                var isInstalled = Is64Installed();
                if (!isInstalled)
                {
                    isInstalled = Is32Installed();
                }
                // By default, update on retry delay.
                s_retryDate = DateTime.Now.AddSeconds(SystemInfoConst.RetryDelayInSeconds);
                s_isInstalled = isInstalled;
                return isInstalled;
            }
            return s_isInstalled;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Checks if 64 bit Thunderbird if installed.
        /// </summary>
        public static bool Is64Installed()
        {
            // 64-bit registry views only exist on a 64-bit OS.
            if (!Environment.Is64BitOperatingSystem)
            {
                return false;
            }
            // Current user is checked before local machine, as for Chrome. Each attempt overwrites
            // s_version.
            var isInstall = GetVersion(RegistryManager.BaseKeys.CurrentUser64, ThunderbirdKey, out s_version);
            if (!isInstall)
            {
                isInstall = GetVersion(RegistryManager.BaseKeys.LocalMachine64, ThunderbirdKey, out s_version);
            }
            return isInstall;
        }
        /// <summary>
        /// Checks if 32 bit Thunderbird if installed.
        /// </summary>
        public static bool Is32Installed()
        {
            var isInstall = GetVersion(RegistryManager.BaseKeys.CurrentUser32, ThunderbirdKey, out s_version);
            if (!isInstall)
            {
                isInstall = GetVersion(RegistryManager.BaseKeys.LocalMachine32, ThunderbirdKey, out s_version);
            }
            return isInstall;
        }
        #endregion
    }
}
