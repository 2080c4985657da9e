using Priritia.Common.SharedLibrary.System.Diagnostics;
using Priritia.Common.SharedLibrary.System.Registry;
using System;
using System.Diagnostics;
using System.IO;
namespace Priritia.Common.SharedLibrary.SystemInfo
{
    /// <summary>
    /// Gives information about the chrome browser.
    /// </summary>
    public class ChromeInfo
    {
        // Avoid multiple calls to registry classes by updating the retry date.
        private static DateTime s_retryDate = DateTime.MinValue;
        /// <summary>
        /// Chrome exe key.
        /// </summary>
        private const string ChromeExeRegKey = "Software\\Microsoft\\Windows\\CurrentVersion\\App Paths\\chrome.exe";
        /// <summary>
        /// Written only as a side effect of Is64Installed and Is32Installed through their out
        /// parameter. Every failed probe resets it to null, so it is null whenever the last probe
        /// found nothing.
        /// </summary>
        private static string s_version;
        private static bool s_isInstalled;
        #region Public Static Properties
        /// <summary>
        /// Gets the version of chrome in Mm or Mm.nn where M is the major number, m
        /// is the minor number and n is the micro/engineering number.
        /// </summary>
        public static string GetVersion()
        {
            // Results are cached for RetryDelayInSeconds. A call at 10:00:00 probes the registry,
            // and calls up to 10:00:30 return the cached value.
            if (DateTime.Now > s_retryDate)
            {
                // The 64-bit views come first. On a 32-bit OS, Is64Installed returns false without
                // touching the registry.
                bool isInstalled = Is64Installed();
                if (!isInstalled)
                {
                    // This probe overwrites s_version again, so after a 64-bit miss the version
                    // comes from the 32-bit views or is null.
                    isInstalled = Is32Installed();
                }
                // By default, update on retry delay.
                s_retryDate = DateTime.Now.AddSeconds(SystemInfoConst.RetryDelayInSeconds);
                s_isInstalled = isInstalled;
                if (!isInstalled)
                {
                    // This returns before reading s_version. Inside the cache window s_version is
                    // already null after a failed probe, so both paths agree.
                    return null;
                }
            }
            return s_version;
        }
        /// <summary>
	    /// Gets a value indicating whether Chrome is installed.
	    /// </summary>
	    public static bool IsInstalled()
        {
            // IsInstalled shares s_retryDate with GetVersion, so a call to either one refreshes
            // the cache for both.
            if (DateTime.Now > s_retryDate)
            {
                bool isInstalled = Is64Installed();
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
        #endregion Public Static Properties
        #region Public Static Methods
        /// <summary>
        /// Gets Chrome EXE path.
        /// </summary>
        public static string GetExePath()
        {
            // This returns empty rather than null when no view holds a path to an existing file.
            var exePath = string.Empty;
            // The lookup order matches the installation probe: current user before local machine,
            // 64-bit views before 32-bit. The 64-bit views are skipped on a 32-bit OS.
            if (Environment.Is64BitOperatingSystem)
            {
                exePath = GetExePath(RegistryManager.BaseKeys.CurrentUser64, ChromeExeRegKey);
                if (string.IsNullOrEmpty(exePath))
                {
                    exePath = GetExePath(RegistryManager.BaseKeys.LocalMachine64, ChromeExeRegKey);
                }
            }
            if (string.IsNullOrEmpty(exePath))
            {
                exePath = GetExePath(RegistryManager.BaseKeys.CurrentUser32, ChromeExeRegKey);
                if (string.IsNullOrEmpty(exePath))
                {
                    exePath = GetExePath(RegistryManager.BaseKeys.LocalMachine32, ChromeExeRegKey);
                }
            }
            return exePath;
        }
        #endregion Public Static Methods
        #region Private Static Methods
        /// <summary>
        /// Checks if Chrome if installed.
        /// </summary>
        public static bool Is64Installed()
        {
            // 64-bit registry views only exist on a 64-bit OS.
            if (!Environment.Is64BitOperatingSystem)
            {
                return false;
            }
            // Try Current user first as Chrome allow standalone install without elevation.
            var isInstalled = GetVersion(RegistryManager.BaseKeys.CurrentUser64, ChromeExeRegKey, out s_version);
            // The probe is public and also overwrites the cached version, but it leaves
            // s_retryDate unchanged.
            if (!isInstalled)
            {
                isInstalled = GetVersion(RegistryManager.BaseKeys.LocalMachine64, ChromeExeRegKey, out s_version);
            }
            return isInstalled;
        }
        /// <summary>
        /// Check if Chrome in 32 bits is installed.
        /// </summary>
        public static bool Is32Installed()
        {
            var isInstalled = GetVersion(RegistryManager.BaseKeys.CurrentUser32, ChromeExeRegKey, out s_version);
            if (!isInstalled)
            {
                isInstalled = GetVersion(RegistryManager.BaseKeys.LocalMachine32, ChromeExeRegKey, out s_version);
            }
            return isInstalled;
        }
        /// <summary>
        /// Get the version of chrome browser.
        /// </summary>
        /// <param name="registryKey">Key in registry.</param>
        /// <param name="subKey">Sub key in registry.</param>
        /// <param name="productVersion">Out param for the product version.</param>
        /// <returns></returns>
        private static bool GetVersion(SystemInterface.Microsoft.Win32.IRegistryKey registryKey, string subKey, out string productVersion)
        {
            // Cleared first so that a failed probe leaves no stale version behind.
            productVersion = null;
            using (RegistryManager registryManager = new RegistryManager(registryKey))
            {
                // The null default makes a missing value come back as null, which the check below
                // treats the same as empty.
                var chromeExePath = registryManager.ReadString(subKey, null, null);
                // Check that path is not null or empty.
                if (string.IsNullOrEmpty(chromeExePath) || !File.Exists(chromeExePath))
                {
                    return false;
                }
                var chromeFileVersionInfo = FileVersionInfo.GetVersionInfo(chromeExePath);
                productVersion = chromeFileVersionInfo.FileVersionText();
                return true;
            }
        }
        /// <summary>
        /// Gets the browser executable path.
        /// </summary>
        /// <param name="registryKey">Key in registry.</param>
        /// <param name="subKey">Sub key in registry.</param>
        /// <returns>Returns the chrome exe path.</returns>
        private static string GetExePath(SystemInterface.Microsoft.Win32.IRegistryKey registryKey, string subKey)
        {
            using (RegistryManager registryManager = new RegistryManager(registryKey))
            {
                // A missing value or a missing file both give string.Empty, never null.
                var chromeExePath = registryManager.ReadString(subKey, null, null);
                // Check that path is not null or empty.
                if (!string.IsNullOrEmpty(chromeExePath) && File.Exists(chromeExePath))
                {
                    return chromeExePath;
                }
            }
            return string.Empty;
        }
        #endregion Private Static Methods
    }
}
