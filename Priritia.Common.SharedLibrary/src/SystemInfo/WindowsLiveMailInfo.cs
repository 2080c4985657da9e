/*
 * Detects an installation and its version from the InstallRoot value under
 * SOFTWARE\Microsoft\Windows Live Mail. It probes the 64-bit current-user and local-machine roots
 * on a 64-bit OS, then the 32-bit ones. A probe succeeds only if wlmail.exe exists in that
 * directory, and that file's version becomes the version text; there is no registry fallback.
 * GetVersion and IsInstalled share one static cache and retry date, refreshed only after
 * SystemInfoConst.RetryDelayInSeconds.
 */
using System;
using System.Diagnostics;
using System.IO;
using Priritia.Common.SharedLibrary.System.Diagnostics;
using Priritia.Common.SharedLibrary.System.Registry;
using SystemInterface.Microsoft.Win32;

namespace Priritia.Common.SharedLibrary.SystemInfo
{
    public class WindowsLiveMailInfo
    {
        private const string KeyPath = @"SOFTWARE\Microsoft\Windows Live Mail";

        private const string InstallRootValue = "InstallRoot";

        private const string ExeName = "wlmail.exe";

        /// <summary>
        /// MinValue makes the first call of either public method probe.
        /// </summary>
        private static DateTime s_retryDate = DateTime.MinValue;
        private static string s_version;
        private static bool s_isInstalled;

        public static string GetVersion()
        {
            // Probes 64-bit roots before 32-bit ones and records the outcome; within the delay the
            // cached values are returned without touching the registry.
            if (DateTime.Now > s_retryDate)
            {
                var isInstalled = Is64Installed();
                if (!isInstalled)
                {
                    isInstalled = Is32Installed();
                }
                
                s_retryDate = DateTime.Now.AddSeconds(SystemInfoConst.RetryDelayInSeconds);
                s_isInstalled = isInstalled;
                if (!isInstalled)
                {
                    return null;
                }
            }
            // Since every failed probe resets s_version to null, the cached value is null whenever
            // the last probe found nothing.
            return s_version;
        }

        //****************************************************************************
        // IsInstalled
        //****************************************************************************
        public static bool IsInstalled()
        {
            if (DateTime.Now > s_retryDate)
            {
                var isInstalled = Is64Installed();
                if (!isInstalled)
                {
                    isInstalled = Is32Installed();
                }

                s_retryDate = DateTime.Now.AddSeconds(SystemInfoConst.RetryDelayInSeconds);
                s_isInstalled = isInstalled;
            }

            return s_isInstalled;
        }

        //****************************************************************************
        // Is64Installed
        //****************************************************************************
        public static bool Is64Installed()
        {
            if( !Environment.Is64BitOperatingSystem )
            {
                return false;
            }

            // Each probe writes s_version directly through its out parameter, and the
            // local-machine probe runs only if the current-user one fails.
            var is64Installed = GetVersion(RegistryManager.BaseKeys.CurrentUser64, KeyPath, out s_version);
            if (!is64Installed)
            {
                is64Installed = GetVersion(RegistryManager.BaseKeys.LocalMachine64, KeyPath, out s_version);
            }
            return is64Installed;
        }

        //****************************************************************************
        // Is32Installed
        //****************************************************************************
        public static bool Is32Installed()
        {
            var is32Installed = GetVersion(RegistryManager.BaseKeys.CurrentUser32, KeyPath, out s_version);
            if (!is32Installed)
            {
                is32Installed = GetVersion(RegistryManager.BaseKeys.LocalMachine32, KeyPath, out s_version);
            }
            return is32Installed;
        }

        //****************************************************************************
        // GetVersion
        //****************************************************************************
        private static bool GetVersion(IRegistryKey registryKey, string subKey, out string productVersion)
        {
            // Cleared first so a failed probe leaves no version from an earlier root in the shared
            // cache.
            productVersion = null;
            string directory;
            using (var registryManager = new RegistryManager(registryKey))
            {
                // Registry read errors become null here and count as not installed.
                directory = registryManager.ReadString(subKey, InstallRootValue, null);
            }

            if (string.IsNullOrEmpty(directory))
            {
                return false;
            }

            var file = Path.Combine(directory, ExeName);
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                return false;
            }

            var fileVersion = FileVersionInfo.GetVersionInfo(file);

            productVersion = fileVersion.FileVersionText();

            return true;
        }
    }
}
