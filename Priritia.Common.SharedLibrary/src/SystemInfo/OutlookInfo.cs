/*
 * Finds the newest Outlook installation that is installed, configured and has a profile, then
 * reports its version, install directory, bitness, product year, build number and default profile.
 * Detection runs once under VersionLock. It walks the version table from the highest
 * InternalVersion down and, on a 64-bit OS, probes the 64-bit registry views before the 32-bit
 * ones. The first match fills static fields that every instance then reads. Progress and failures
 * are queued on a shared SharedLogging instance, which many public members clear first and
 * ReadMessages returns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Priritia.Common.SharedLibrary.Logging;
using Priritia.Common.SharedLibrary.System.Diagnostics;
using Priritia.Common.SharedLibrary.System.Registry;
using Microsoft.Win32;

namespace Priritia.Common.SharedLibrary.SystemInfo;

public class OutlookInfo : IOutlookInfo
{
    /// <summary>
    /// Values are the Office registry key number times ten (8.0 → 80, 16.0 → 160), with 5 added for
    /// the Click-to-Run variants (155, 165).
    /// </summary>
    public enum Version
    {
        VersionUnknown = 0,
        Version97 = 80,
        Version2000 = 90,
        VersionXP = 100,
        Version2003 = 110,
        Version2007 = 120,
        Version2010 = 140,
        Version2013 = 150,
        VersionC2R2013 = 155,
        Version2016 = 160,
        VersionC2R2016AndUp = 165
    }

    /// <summary>
    /// Ordinal order matters: the table below is sorted by it and detection tries the highest value
    /// first. Within a release, the Click-to-Run X64Win64, X86Win64 and X86Win86 variants are
    /// therefore tried before the plain install.
    /// </summary>
    private enum InternalVersion
    {
        Version97,
        Version2000,
        VersionXP,
        Version2003,
        Version2007,
        Version2010,
        Version2013,
        VersionC2R2013X86Win86,
        VersionC2R2013X86Win64,
        VersionC2R2013X64Win64,
        Version2016AndUp,
        VersionC2R2016AndUpX86Win86,
        VersionC2R2016AndUpX86Win64,
        VersionC2R2016AndUpX64Win64
    }

    private const string Office97Regkey = "SOFTWARE\\Microsoft\\Office\\8.0";

    private const string Office2000Regkey = "SOFTWARE\\Microsoft\\Office\\9.0";

    private const string OfficeXPRegkey = "SOFTWARE\\Microsoft\\Office\\10.0";

    private const string Office2003Regkey = "SOFTWARE\\Microsoft\\Office\\11.0";

    private const string Office2007Regkey = "SOFTWARE\\Microsoft\\Office\\12.0";

    private const string Office2010Regkey = "SOFTWARE\\Microsoft\\Office\\14.0";

    private const string Office2013Regkey = "SOFTWARE\\Microsoft\\Office\\15.0";

    private const string Office2016AndUpRegkey = "SOFTWARE\\Microsoft\\Office\\16.0";

    private const string OfficeC2R2016AndUp86OnWindows86Regkey = "\\SOFTWARE\\Microsoft\\Office\\16.0\\ClickToRun\\REGISTRY\\MACHINE\\Software\\Microsoft\\Office\\16.0";

    private const string OfficeC2R2016AndUp86OnWindows64Regkey = "\\SOFTWARE\\Microsoft\\Office\\ClickToRun\\REGISTRY\\MACHINE\\Software\\Wow6432Node\\Microsoft\\Office\\16.0";

    private const string OfficeC2R2016AndUp64OnWindows64Regkey = "\\SOFTWARE\\Microsoft\\Office\\ClickToRun\\REGISTRY\\MACHINE\\Software\\Microsoft\\Office\\16.0";

    private const string OfficeC2R201386OnWindows86Regkey = "\\SOFTWARE\\Microsoft\\Office\\15.0\\ClickToRun\\REGISTRY\\MACHINE\\Software\\Microsoft\\Office\\15.0";

    private const string OfficeC2R201386OnWindows64Regkey = "\\SOFTWARE\\Microsoft\\Office\\ClickToRun\\REGISTRY\\MACHINE\\Software\\Wow6432Node\\Microsoft\\Office\\15.0";

    private const string OfficeC2R201364OnWindows64Regkey = "\\SOFTWARE\\Microsoft\\Office\\ClickToRun\\REGISTRY\\MACHINE\\Software\\Microsoft\\Office\\15.0";

    private const string OutlookSubKey = "Outlook";

    private const string CommonSubKey = "Common";

    private const string ProductVersionSubKey = "ProductVersion";

    private const string LastProductValue = "LastProduct";

    private const string ExchangeClientOptionsRegkey = "SOFTWARE\\Microsoft\\Exchange\\Client\\Options";

    private const string OutlookXPTo2010ProfilesPathRegkey = "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Windows Messaging Subsystem";

    private const string ProfilesRegkey = "Profiles";

    private const string PickLogonProfileValue = "PickLogonProfile";

    private const string DefaultProfileValue = "DefaultProfile";

    private const string FirstRunRegValue = "FirstRunDialog";

    private const string FirstRunFalseValue = "False";

    private const string InstallSubKey = "InstallRoot";

    private const string PathValue = "Path";

    private const string VstoBuiltInRegkey = "SOFTWARE\\Microsoft\\VSTO Runtime Setup\\v4";

    private const string VstoRuntimeRegkey = "SOFTWARE\\Microsoft\\VSTO Runtime Setup\\v4R";

    private const string VstoValue = "Version";

    /// <summary>
    /// The order written here does not matter; SortedDictionary keeps entries ordered by
    /// InternalVersion, so detection visits VersionC2R2016AndUpX64Win64 first and Version97 last.
    /// Entries flagged isX64Only are skipped on a 32-bit OS. Non-Click-to-Run entries use the same
    /// Office key for both paths.
    /// </summary>
    private static readonly IDictionary<InternalVersion, OutlookVersionInfo> OutlookVersionInfos = new SortedDictionary<InternalVersion, OutlookVersionInfo>
    {
        {
            InternalVersion.VersionC2R2016AndUpX64Win64,
            new OutlookVersionInfo(OfficeC2R2016AndUp64OnWindows64Regkey, Office2016AndUpRegkey, Version.VersionC2R2016AndUp, isX64Only: true)
        },
        {
            InternalVersion.VersionC2R2016AndUpX86Win64,
            new OutlookVersionInfo(OfficeC2R2016AndUp86OnWindows64Regkey, Office2016AndUpRegkey, Version.VersionC2R2016AndUp, isX64Only: true)
        },
        {
            InternalVersion.VersionC2R2016AndUpX86Win86,
            new OutlookVersionInfo(OfficeC2R2016AndUp86OnWindows86Regkey, Office2016AndUpRegkey, Version.VersionC2R2016AndUp, isX64Only: false)
        },
        {
            InternalVersion.Version2016AndUp,
            new OutlookVersionInfo(Office2016AndUpRegkey, Office2016AndUpRegkey, Version.Version2016, isX64Only: false)
        },
        {
            InternalVersion.VersionC2R2013X64Win64,
            new OutlookVersionInfo(OfficeC2R201364OnWindows64Regkey, Office2013Regkey, Version.VersionC2R2013, isX64Only: true)
        },
        {
            InternalVersion.VersionC2R2013X86Win64,
            new OutlookVersionInfo(OfficeC2R201386OnWindows64Regkey, Office2013Regkey, Version.VersionC2R2013, isX64Only: true)
        },
        {
            InternalVersion.VersionC2R2013X86Win86,
            new OutlookVersionInfo(OfficeC2R201386OnWindows86Regkey, Office2013Regkey, Version.VersionC2R2013, isX64Only: false)
        },
        {
            InternalVersion.Version2013,
            new OutlookVersionInfo(Office2013Regkey, Office2013Regkey, Version.Version2013, isX64Only: false)
        },
        {
            InternalVersion.Version2010,
            new OutlookVersionInfo(Office2010Regkey, Office2010Regkey, Version.Version2010, isX64Only: false)
        },
        {
            InternalVersion.Version2007,
            new OutlookVersionInfo(Office2007Regkey, Office2007Regkey, Version.Version2007, isX64Only: false)
        },
        {
            InternalVersion.Version2003,
            new OutlookVersionInfo(Office2003Regkey, Office2003Regkey, Version.Version2003, isX64Only: false)
        },
        {
            InternalVersion.VersionXP,
            new OutlookVersionInfo(OfficeXPRegkey, OfficeXPRegkey, Version.VersionXP, isX64Only: false)
        },
        {
            InternalVersion.Version2000,
            new OutlookVersionInfo(Office2000Regkey, Office2000Regkey, Version.Version2000, isX64Only: false)
        },
        {
            InternalVersion.Version97,
            new OutlookVersionInfo(Office97Regkey, Office97Regkey, Version.Version97, isX64Only: false)
        }
    };

    /// <summary>
    /// For Click-to-Run 16.0 installs, build numbers below this are reported as product year 2016
    /// and those at or above it as 2019.
    /// </summary>
    private static readonly global::System.Version MinOffice2019Version = new global::System.Version("16.0.10730.20102");

    /// <summary>
    /// The VSTO runtime counts as installed only when its recorded Version is at least this value.
    /// </summary>
    private static readonly global::System.Version MinVstoVersion = new global::System.Version("10.0.30319");

    private static readonly bool Is64BitOperatingSystem = Environment.Is64BitOperatingSystem;

    private static readonly object VersionLock = new object();

    /// <summary>
    /// -2 means detection has not run yet; after detection this holds -1 if nothing was found, or
    /// else the matched entry's Version.
    /// </summary>
    private static Version s_version = Version.VersionUnknown - 2;

    /// <summary>
    /// -1 means unset; it also serves as the default argument of GetProductBuildNumber, meaning
    /// "use the detected value".
    /// </summary>
    private static InternalVersion s_internalVersion = InternalVersion.Version97 - 1;

    private static string s_installationDirectory;

    private static bool s_is64Bits;

    private static readonly SharedLogging SharedLogging = new SharedLogging();

    /// <summary>
    /// Each access creates a new RegistryManager, so every caller wraps it in a using block.
    /// </summary>
    private static IRegistryManager CurrentUser32 => new RegistryManager(RegistryManager.BaseKeys.CurrentUser32);

    private static IRegistryManager CurrentUser64 => new RegistryManager(RegistryManager.BaseKeys.CurrentUser64);

    private static IRegistryManager LocalMachine32 => new RegistryManager(RegistryManager.BaseKeys.LocalMachine32);

    private static IRegistryManager LocalMachine64 => new RegistryManager(RegistryManager.BaseKeys.LocalMachine64);

    public virtual string PrintableVersion
    {
        get
        {
            InitializeOutlookVersionIfUninitialized();
            string versionText = ((int)s_version).ToString();
            // Zero has no digit to split off, so "0" is returned as is, also when nothing was found.
            if (s_version <= Version.VersionUnknown)
            {
                return "0";
            }
            // The dot goes before the last digit: Version2013 (150) gives "15.0" and
            // VersionC2R2016AndUp (165) gives "16.5".
            return versionText.Insert(versionText.Length - 1, ".");
        }
    }

    public static IList<SharedLogging.ISharedLog> ReadMessages()
    {
        // Detection messages are queued only during the call that first triggers detection, and
        // any later call that clears the log discards them.
        return SharedLogging.ReadMessages();
    }

    public virtual bool IsVstoRuntimeInstalled()
    {
        // The built-in VSTO key is checked first; the separately installed runtime key is read
        // only if the first check fails.
        if (!InternalIsVstoRuntimeInstalled(VstoBuiltInRegkey))
        {
            return InternalIsVstoRuntimeInstalled(VstoRuntimeRegkey);
        }
        return true;
    }

    public virtual Version GetOutlookVersion()
    {
        SharedLogging.Clear();
        InitializeOutlookVersionIfUninitialized();
        // When nothing was found this returns (Version)(-1), which is not a named enum member.
        return s_version;
    }

    public virtual string GetDefaultProfileName()
    {
        SharedLogging.Clear();
        InitializeOutlookVersionIfUninitialized();
        string profileName;
        // The 64-bit current-user view is tried first on a 64-bit OS. If both views fail, the
        // value from the 32-bit attempt is returned, which may be null or empty.
        if (Is64BitOperatingSystem)
        {
            using (IRegistryManager registryManager = CurrentUser64)
            {
                if (GetDefaultProfileName(registryManager, out profileName))
                {
                    return profileName;
                }
            }
        }
        using (IRegistryManager registryManager = CurrentUser32)
        {
            if (GetDefaultProfileName(registryManager, out profileName))
            {
                return profileName;
            }
        }
        return profileName;
    }

    public virtual bool GetProductVersionString(out string productVersion)
    {
        SharedLogging.Clear();
        InitializeOutlookVersionIfUninitialized();
        // The 64-bit local-machine view is tried before the 32-bit one. On failure the out value
        // is string.Empty, never null.
        if (Is64BitOperatingSystem)
        {
            using (IRegistryManager registryManager = LocalMachine64)
            {
                if (GetProductVersionString(registryManager, out productVersion))
                {
                    return true;
                }
            }
        }
        using (IRegistryManager registryManager = LocalMachine32)
        {
            if (GetProductVersionString(registryManager, out productVersion))
            {
                return true;
            }
        }
        productVersion = string.Empty;
        return false;
    }

    public virtual bool GetProductBuildNumber(out string outlookBuildNumber)
    {
        SharedLogging.Clear();
        InitializeOutlookVersionIfUninitialized();
        // Same view order as GetProductVersionString. The private static overload is called here
        // with its sentinel defaults, so it uses the detected version.
        if (Is64BitOperatingSystem)
        {
            using (IRegistryManager localMachine = LocalMachine64)
            {
                if (GetProductBuildNumber(localMachine, out outlookBuildNumber))
                {
                    return true;
                }
            }
        }
        using (IRegistryManager localMachine = LocalMachine32)
        {
            if (GetProductBuildNumber(localMachine, out outlookBuildNumber))
            {
                return true;
            }
        }
        outlookBuildNumber = string.Empty;
        return false;
    }

    public virtual bool HasPromptForProfileSelectionFlag
    {
        get
        {
            using (IRegistryManager registryManager = CurrentUser32)
            {
                // Reads only the 32-bit current-user view. A missing or non-numeric value gives
                // false; any nonzero integer gives true, so "1" → true and "0" → false.
                if (!int.TryParse(registryManager.ReadString(ExchangeClientOptionsRegkey, PickLogonProfileValue), out var result))
                {
                    return false;
                }
                return Convert.ToBoolean(result);
            }
        }
    }

    public virtual string OutlookDirectory
    {
        get
        {
            SharedLogging.Clear();
            InitializeOutlookVersionIfUninitialized();
            return s_installationDirectory;
        }
    }

    public virtual bool Is64Bits
    {
        get
        {
            SharedLogging.Clear();
            InitializeOutlookVersionIfUninitialized();
            return s_is64Bits;
        }
    }

    private static void InitializeOutlookVersionIfUninitialized()
    {
        lock (VersionLock)
        {
            // Only the -2 sentinel triggers a probe; -1, meaning nothing found, is cached too, so
            // a failed detection is not retried.
            if (s_version != Version.VersionUnknown - 2)
            {
                return;
            }
            // Reverse of the sorted table, so the newest and Click-to-Run entries win. break keeps
            // the static fields set by the matching probe.
            foreach (KeyValuePair<InternalVersion, OutlookVersionInfo> item in Enumerable.Reverse(OutlookVersionInfos))
            {
                OutlookVersionInfo versionInfo = item.Value;
                if (!versionInfo.IsX64Only || Is64BitOperatingSystem)
                {
                    if (IsInstalledAndConfigured(versionInfo.Version, item.Key, versionInfo.LocalMachineRegistry, versionInfo.CurrentUserRegistry, OutlookSubKey))
                    {
                        s_version = versionInfo.Version;
                        s_internalVersion = item.Key;
                        break;
                    }
                }
            }
            // No entry matched, so the state is marked as searched with nothing found (-1).
            if (s_version == Version.VersionUnknown - 2)
            {
                SharedLogging.EnqueueMessage(SharedLogging.Level.Info, "No configured Outlook installation has been found!");
                s_version = Version.VersionUnknown - 1;
            }
            else if (s_version != Version.VersionUnknown)
            {
                SharedLogging.EnqueueMessage(SharedLogging.Level.Info, "Outlook installation path: " + s_installationDirectory);
            }
        }
    }

    /// <summary>
    /// Reads the 32-bit local-machine view only. A missing value, or text that System.Version
    /// cannot parse, counts as not installed. For example, "10.0.21005" fails the minimum of
    /// 10.0.30319.
    /// </summary>
    private static bool InternalIsVstoRuntimeInstalled(string vstoRegkey)
    {
        using (IRegistryManager localMachine = LocalMachine32)
        {
            string versionText = localMachine.ReadString(vstoRegkey, VstoValue, string.Empty);
            if (string.IsNullOrEmpty(versionText))
            {
                return false;
            }
            try
            {
                return new global::System.Version(versionText) >= MinVstoVersion;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    private static bool IsInstalledAndConfigured(Version version, InternalVersion internalVersion, string localMachineRegkeyPath, string currentUserRegkeyPath, string outlookSubKey)
    {
        // The "Outlook" subkey is appended to both the machine and the user key, for example
        // SOFTWARE\Microsoft\Office\16.0\Outlook.
        string localMachineOutlookKeyPath = localMachineRegkeyPath + "\\" + outlookSubKey;
        string currentUserOutlookKeyPath = currentUserRegkeyPath + "\\" + outlookSubKey;
        // On a 64-bit OS the 64-bit views are probed first and s_is64Bits records which pair
        // matched. The bitness text is used only in log messages.
        if (Is64BitOperatingSystem)
        {
            using (IRegistryManager localMachine = LocalMachine64)
            {
                using (IRegistryManager currentUser = CurrentUser64)
                {
                    if (IsInstalledAndConfigured(version, internalVersion, localMachineOutlookKeyPath, currentUserOutlookKeyPath, localMachine, currentUser, "x64"))
                    {
                        s_is64Bits = true;
                        return true;
                    }
                }
            }
        }
        using (IRegistryManager localMachine = LocalMachine32)
        {
            using (IRegistryManager currentUser = CurrentUser32)
            {
                if (IsInstalledAndConfigured(version, internalVersion, localMachineOutlookKeyPath, currentUserOutlookKeyPath, localMachine, currentUser, "x86"))
                {
                    s_is64Bits = false;
                    return true;
                }
            }
        }
        return false;
    }

    private static bool IsInstalledAndConfigured(Version version, InternalVersion internalVersion, string localMachineRegkeyPath, string currentUserRegkeyPath, IRegistryManager localMachine, IRegistryManager currentUser, string bitness)
    {
        // The build number is used only for log text. The trailing space yields "Outlook 16.0.x
        // x64", and a failed lookup leaves it empty, giving "Outlook x64". Explicit version
        // arguments are passed because s_version is still the -2 sentinel during detection.
        string buildNumber;
        if (GetProductBuildNumber(localMachine, out buildNumber, version, internalVersion))
        {
            buildNumber += " ";
        }
        // The checks run in order and stop at the first failure, each logging its own reason: an
        // existing install directory, a configured user key, then at least one profile.
        if (!IsInstalled(buildNumber, localMachine, localMachineRegkeyPath, bitness))
        {
            return false;
        }
        if (!MightBeInstalledButIsConfigured(buildNumber, currentUser, currentUserRegkeyPath, bitness))
        {
            return false;
        }
        if (!InstalledButHasAtLeastOneProfile(buildNumber, currentUser, currentUserRegkeyPath, bitness, version))
        {
            return false;
        }
        SharedLogging.EnqueueMessage(SharedLogging.Level.Info, "Outlook " + buildNumber + bitness + " is installed (\"HKLM\\" + localMachineRegkeyPath + "\") and configured (\"HKCU\\" + currentUserRegkeyPath + "\").");
        return true;
    }

    private bool GetProductVersionString(IRegistryManager localMachine, out string productVersion)
    {
        string buildNumber;
        // Maps the detected version to a product year; sentinel or unknown values fall to default
        // and return false.
        switch (s_version)
        {
        case Version.VersionC2R2016AndUp:
            if (GetProductBuildNumber(localMachine, out buildNumber))
            {
                try
                {
                    // Click-to-Run 16.0 covers several years, so the build decides. For example,
                    // 16.0.10325.20118 is below 16.0.10730.20102 and gives "2016", while
                    // 16.0.11001.20074 gives "2019". An unparsable build returns false.
                    if (new global::System.Version(buildNumber) < MinOffice2019Version)
                    {
                        productVersion = "2016";
                    }
                    else
                    {
                        productVersion = "2019";
                    }
                }
                catch (Exception)
                {
                    productVersion = string.Empty;
                    return false;
                }
            }
            else
            {
                productVersion = string.Empty;
                return false;
            }
            break;
        case Version.Version2016:
            productVersion = "2016";
            break;
        case Version.Version2013:
        case Version.VersionC2R2013:
            productVersion = "2013";
            break;
        case Version.Version2010:
            productVersion = "2010";
            break;
        case Version.Version2007:
            productVersion = "2007";
            break;
        case Version.Version2003:
            productVersion = "2003";
            break;
        case Version.VersionXP:
            productVersion = "XP";
            break;
        case Version.Version2000:
            productVersion = "2000";
            break;
        case Version.Version97:
            productVersion = "97";
            break;
        default:
            productVersion = string.Empty;
            return false;
        }
        return true;
    }

    private static bool GetProductBuildNumber(IRegistryManager localMachine, out string buildNumber, Version version = Version.VersionUnknown - 2, InternalVersion internalVersion = InternalVersion.Version97 - 1)
    {
        // Arguments left at the sentinel defaults fall back to the detected s_version and
        // s_internalVersion.
        Version searchedVersion = version > Version.VersionUnknown - 2 ? version : s_version;
        // Nothing detected (-2, -1 or 0) means there is no table entry to read, so this fails with
        // an empty string.
        if (searchedVersion == Version.VersionUnknown - 2 || searchedVersion == Version.VersionUnknown - 1 || searchedVersion == Version.VersionUnknown)
        {
            buildNumber = string.Empty;
            return false;
        }
        InternalVersion searchedInternalVersion = internalVersion > InternalVersion.Version97 - 1 ? internalVersion : s_internalVersion;
        // The build is read from <machine key>\Common\ProductVersion\LastProduct. true is returned
        // whenever the value exists, even if the read yields an empty string.
        string productVersionKeyPath = OutlookVersionInfos[searchedInternalVersion].LocalMachineRegistry + "\\" + CommonSubKey + "\\" + ProductVersionSubKey;
        if (localMachine.ValueExists(productVersionKeyPath, LastProductValue, throwOnException: false))
        {
            buildNumber = localMachine.ReadString(productVersionKeyPath, LastProductValue, string.Empty);
            return true;
        }
        // Without a LastProduct value, the file version of Outlook.exe in s_installationDirectory
        // is used instead. A missing directory or file fails.
        string outlookExePath = !string.IsNullOrEmpty(s_installationDirectory) ? Path.Combine(s_installationDirectory, "Outlook.exe") : string.Empty;
        if (string.IsNullOrEmpty(outlookExePath) || !File.Exists(outlookExePath))
        {
            buildNumber = string.Empty;
            return false;
        }
        buildNumber = FileVersionInfo.GetVersionInfo(outlookExePath).FileVersionText();
        return true;
    }

    private bool GetDefaultProfileName(IRegistryManager registryManager, out string profileName)
    {
        profileName = null;
        string profileKeyPath;
        // The 2016 and 2013 families read the DefaultProfile value from their own Office Outlook
        // key; every other version reads it from the Windows Messaging Subsystem Profiles key.
        switch (s_version)
        {
        case Version.Version2016:
        case Version.VersionC2R2016AndUp:
            profileKeyPath = OutlookVersionInfos[InternalVersion.Version2016AndUp].CurrentUserRegistry + "\\" + OutlookSubKey;
            break;
        case Version.Version2013:
        case Version.VersionC2R2013:
            profileKeyPath = OutlookVersionInfos[InternalVersion.Version2013].CurrentUserRegistry + "\\" + OutlookSubKey;
            break;
        default:
            profileKeyPath = Path.Combine(OutlookXPTo2010ProfilesPathRegkey, ProfilesRegkey);
            break;
        }
        // A missing key returns false with profileName null, which lets the caller try the other
        // registry view.
        if (!registryManager.KeyExists(profileKeyPath, throwOnException: false))
        {
            return false;
        }
        profileName = registryManager.ReadString(profileKeyPath, DefaultProfileValue);
        // For 2013 and newer, including Click-to-Run, a missing DefaultProfile is also looked up
        // under the Profiles subkey, for example Office\16.0\Outlook\Profiles.
        if (profileName == null && s_version >= Version.Version2013)
        {
            profileKeyPath = Path.Combine(profileKeyPath, ProfilesRegkey);
            profileName = registryManager.ReadString(profileKeyPath, DefaultProfileValue);
        }
        // An empty name counts as not found.
        return !string.IsNullOrEmpty(profileName);
    }

    private static bool IsInstalled(string buildNumber, IRegistryManager localMachine, string regkeyPath, string bitness)
    {
        // Reset on every probe so that a directory found for one candidate does not carry over to
        // the next. After a match it holds the matched entry's path.
        s_installationDirectory = null;
        string installRootKeyPath = regkeyPath + "\\" + InstallSubKey;
        string pathValueLocation = installRootKeyPath + "\\" + PathValue;
        string installationDirectory = localMachine.ReadString(installRootKeyPath, PathValue);
        // A missing Path value leaves installationDirectory null; Directory.Exists returns false
        // for null.
        bool directoryExists = Directory.Exists(installationDirectory);
        RegistryView registryView = localMachine.RegistryView;
        if (directoryExists)
        {
            s_installationDirectory = installationDirectory;
            SharedLogging.EnqueueMessage(SharedLogging.Level.Info, string.Format("Outlook {0}{1} installation path found\nPath: {2}\n{3}: {4}", buildNumber, bitness, installationDirectory, registryView, pathValueLocation));
            return true;
        }
        // A warning is logged only when a Path value exists but points to a missing directory; an
        // absent value fails silently.
        if (installationDirectory != null)
        {
            SharedLogging.EnqueueMessage(SharedLogging.Level.Warn, string.Format("Outlook {0}{1} installation path does not exist!\nPath: {2}\n{3}: {4}", buildNumber, bitness, installationDirectory, registryView, pathValueLocation));
        }
        return false;
    }

    private static bool MightBeInstalledButIsConfigured(string buildNumber, IRegistryManager currentUser, string regkeyPath, string bitness)
    {
        // The user's Outlook key must exist.
        if (!currentUser.KeyExists(regkeyPath, throwOnException: false))
        {
            SharedLogging.EnqueueMessage(SharedLogging.Level.Warn, "Outlook " + buildNumber + bitness + " might be installed but is not configured (no key)!\nRegistry: HKCU\\" + regkeyPath);
            return false;
        }
        // FirstRunDialog counts as configured when it is missing, empty or "False" in any case.
        // Any other value, such as "True", means the first-run setup has not finished.
        string firstRunDialog = currentUser.ReadString(regkeyPath, FirstRunRegValue, string.Empty);
        if (string.IsNullOrEmpty(firstRunDialog))
        {
            return true;
        }
        if (string.Equals(firstRunDialog, FirstRunFalseValue, StringComparison.InvariantCultureIgnoreCase))
        {
            return true;
        }
        SharedLogging.EnqueueMessage(SharedLogging.Level.Warn, "Outlook " + buildNumber + bitness + " might be installed but is not configured (FirstRunDialog != False)!\nRegistry: HKCU\\" + regkeyPath);
        return false;
    }

    private static bool InstalledButHasAtLeastOneProfile(string buildNumber, IRegistryManager currentUser, string regkeyPath, string bitness, Version version)
    {
        string profilesKeyPath = Path.Combine(regkeyPath, ProfilesRegkey);
        // Looks for the <user key>\Profiles key. Only versions up to 2010 (value 140 or lower)
        // fall back to the Windows Messaging Subsystem Profiles key, and they fail if the Windows
        // Messaging Subsystem key itself is missing.
        if (!currentUser.KeyExists(profilesKeyPath, throwOnException: false) && version <= Version.Version2010)
        {
            if (!currentUser.KeyExists(OutlookXPTo2010ProfilesPathRegkey, throwOnException: false))
            {
                SharedLogging.EnqueueMessage(SharedLogging.Level.Warn, "Outlook " + buildNumber + bitness + " is installed and configured but has no profile nor old profile!\nRegistry: HKCU\\" + regkeyPath);
                return false;
            }
            profilesKeyPath = Path.Combine(OutlookXPTo2010ProfilesPathRegkey, ProfilesRegkey);
        }
        // The chosen profiles key must have at least one subkey.
        if (currentUser.GetSubKeyNames(profilesKeyPath, throwOnException: false).Length != 0)
        {
            return true;
        }
        SharedLogging.EnqueueMessage(SharedLogging.Level.Warn, "Outlook " + buildNumber + bitness + " is installed and configured but has no profile!\nRegistry: HKCU\\" + regkeyPath);
        return false;
    }
}
