/*
 * Detects whether Firefox is installed by checking four registry views in order: current user
 * 64-bit, local machine 64-bit (only on a 64-bit OS), then current user 32-bit and local machine
 * 32-bit. The result is cached in static fields for SystemInfoConst.RetryDelayInSeconds seconds.
 * GetVersion and IsInstalled share s_retryDate and s_isInstalled, so a call to either refreshes
 * the cache for both. s_version is written as a side effect of every registry lookup, because it
 * is passed as an out argument.
 */
using System;
using Priritia.Common.SharedLibrary.System.Registry;

namespace Priritia.Common.SharedLibrary.SystemInfo;

public class FirefoxInfo : MozillaInfo
{
    private const string FirefoxKey = "Mozilla Firefox";

    private static string s_version;

    private static DateTime s_retryDate = DateTime.MinValue;

    private static bool s_isInstalled;

    public static string GetVersion()
    {
        // Inside the delay window the cached value is returned without touching the registry;
        // s_retryDate starts at DateTime.MinValue, so the first call always probes.
        if (DateTime.Now <= s_retryDate)
        {
            return s_version;
        }
        bool isInstalled = Is64Installed();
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
        return s_version;
    }

    public static bool IsInstalled()
    {
        if (DateTime.Now <= s_retryDate)
        {
            return s_isInstalled;
        }
        bool isInstalled = Is64Installed();
        if (!isInstalled)
        {
            isInstalled = Is32Installed();
        }
        s_retryDate = DateTime.Now.AddSeconds(SystemInfoConst.RetryDelayInSeconds);
        s_isInstalled = isInstalled;
        return isInstalled;
    }

    public static bool Is64Installed()
    {
        if (!Environment.Is64BitOperatingSystem)
        {
            return false;
        }
        bool isInstalled = GetVersion(RegistryManager.BaseKeys.CurrentUser64, FirefoxKey, out s_version);
        if (!isInstalled)
        {
            isInstalled = GetVersion(RegistryManager.BaseKeys.LocalMachine64, FirefoxKey, out s_version);
        }
        return isInstalled;
    }

    public static bool Is32Installed()
    {
        bool isInstalled = GetVersion(RegistryManager.BaseKeys.CurrentUser32, FirefoxKey, out s_version);
        if (!isInstalled)
        {
            isInstalled = GetVersion(RegistryManager.BaseKeys.LocalMachine32, FirefoxKey, out s_version);
        }
        return isInstalled;
    }
}
