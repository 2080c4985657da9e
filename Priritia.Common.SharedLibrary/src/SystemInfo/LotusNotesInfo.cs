/*
 * Detects an installation and its version from the registry key SOFTWARE\Lotus\Notes. It probes
 * the 64-bit current-user and local-machine roots on a 64-bit OS, then the 32-bit ones. For each
 * root it joins the Path and Name values into a file path and takes that file's version. If either
 * value is missing or the file is absent, it falls back to the root's Version value. GetVersion
 * and IsInstalled share one static cache and retry date, so the registry is probed again only
 * after SystemInfoConst.RetryDelayInSeconds.
 */
using System;
using System.Diagnostics;
using System.IO;
using Priritia.Common.SharedLibrary.System.Diagnostics;
using Priritia.Common.SharedLibrary.System.Registry;
using SystemInterface.Microsoft.Win32;

namespace Priritia.Common.SharedLibrary.SystemInfo
{
    public class LotusNotesInfo
    {
        private const string KeyPath = @"SOFTWARE\Lotus\Notes";

        private const string PathValue = "Path";

        private const string NameValue = "Name";

        // Used in fallback method
        private const string VersionValue = "Version";

        /// <summary>
        /// MinValue makes the first call of either public method probe.
        /// </summary>
        private static DateTime s_retryDate = DateTime.MinValue;
        /// <summary>
        /// Written directly through each probe's out parameter, so it holds whatever the last probe
        /// produced.
        /// </summary>
        private static string s_version;
        private static bool s_isInstalled;

        public static string GetVersion()
        {
            // Inside the delay the cached s_version is returned as is; after a failed probe that
            // may be null or an empty string from the fallback, rather than the null returned
            // below.
            if (DateTime.Now > s_retryDate)
            {
                var isInstalled = Is64Installed();
                if (!isInstalled)
                {
                    isInstalled = Is32Installed();
                }
                
                // The next probe is allowed once the delay has passed since this one, whether or
                // not anything was found.
                s_retryDate = DateTime.Now.AddSeconds(SystemInfoConst.RetryDelayInSeconds);
                s_isInstalled = isInstalled;
                if (!isInstalled)
                {
                    return null;
                }
            }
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

            // The local-machine probe runs only if the current-user one fails, and it overwrites
            // s_version either way.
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
            // Runs on any OS; the public methods call it only after both 64-bit probes fail.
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
            string directory;
            string fileName;
            using (var registryManager = new RegistryManager(registryKey))
            {
                // The default-value overload turns registry errors into null, so unreadable values
                // take the fallback path.
                directory = registryManager.ReadString(subKey, PathValue, null);
                fileName = registryManager.ReadString(subKey, NameValue, null);
            }
            if (string.IsNullOrEmpty(directory) || string.IsNullOrEmpty(fileName))
            {
                return GetVersionFallback(registryKey, subKey, out productVersion);
            }

            var file = Path.Combine(directory, fileName);
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                return GetVersionFallback(registryKey, subKey, out productVersion);
            }

            var fileVersion = FileVersionInfo.GetVersionInfo(file);

            productVersion = fileVersion.FileVersionText();

            return true;
        }

        /// <summary>
        /// Reads the Version value as a string; returns true only when it is non-empty, while
        /// productVersion keeps even an empty or null result.
        /// </summary>
        private static bool GetVersionFallback(IRegistryKey registryKey, string subKey, out string productVersion)
        {
            using (var registryManager = new RegistryManager(registryKey))
            {
                productVersion = registryManager.ReadString(subKey, VersionValue, null);
                return !string.IsNullOrEmpty(productVersion);
            }
        }
    }
}
