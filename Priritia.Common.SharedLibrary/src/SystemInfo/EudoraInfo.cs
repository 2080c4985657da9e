namespace Priritia.Common.SharedLibrary.SystemInfo
{
  using global::System;
  using global::System.Diagnostics;
  using global::System.IO;
  using Priritia.Common.SharedLibrary.System.Diagnostics;
  using Priritia.Common.SharedLibrary.System.Registry;

  /// <summary>
  /// Obtains information about the Eudora program on this computer.
  /// </summary>
  public class EudoraInfo
  {
    /// <summary>
    /// Path to Eudora registry key
    /// </summary>
    private const string KeyPath = "SOFTWARE\\Qualcomm\\Eudora\\CommandLine";

    #region Private Fields

    /// <summary>
    /// Retry date
    /// </summary>
    private static DateTime s_retryDate = DateTime.MinValue;

    /// <summary>
    /// Eudora version
    /// </summary>
    private static string s_version;

    /// <summary>
    /// Is Eudora installed?
    /// </summary>
    private static bool s_isInstalled;

    #endregion

    #region Public Methods

    /// <summary>
    /// Gets the version of Eudora, if it is installed.
    /// </summary>
    /// <returns>The version.</returns>
    public static string GetVersion()
    {
      // Do we need to retry?
      if (DateTime.Now > s_retryDate)
      {
        // First, test the 64-bit part of the registry.
        bool isInstalled = Is64Installed();

        // Could not find the registry key for 64-bit?
        if (!isInstalled)
        {
          // Test the 32-bit part of the registry.
          isInstalled = Is32Installed();
        }

        // Launch the retry mechanism.
        s_retryDate = DateTime.Now.AddSeconds(SystemInfoConst.RetryDelayInSeconds);

        // Save the installed state.
        s_isInstalled = isInstalled;

        // When neither view finds a readable executable, null is returned right after the probe.
        // The cache window still starts, so calls in the next 30 seconds return the cached
        // s_version, which the failed probes left null.
        if (!isInstalled)
        {
          return null;
        }
      }

      // Within 30 seconds of the last probe, the cached value is returned without touching the
      // registry. IsInstalled shares s_retryDate, so a probe made there also refreshes the value
      // returned here.
      return s_version;
    }

    /// <summary>
    /// Determines whether Eudora is installed on this computer.
    /// </summary>
    /// <returns>True if Eudora is installed; False otherwise.</returns>
    public static bool IsInstalled()
    {
      // This uses the same cache as GetVersion(), so either method's probe serves both for the
      // next 30 seconds.
      if (DateTime.Now > s_retryDate)
      {
        // First, test the 64-bit part of the registry.
        bool isInstalled = Is64Installed();

        // Could not find the registry key for 64-bit?
        if (!isInstalled)
        {
          // Test the 32-bit part of the registry.
          isInstalled = Is32Installed();
        }

        // Launch the retry mechanism.
        s_retryDate = DateTime.Now.AddSeconds(SystemInfoConst.RetryDelayInSeconds);

        // Save the installed state.
        s_isInstalled = isInstalled;
      }

      return s_isInstalled;
    }

    /// <summary>
    /// Determines whether the 64-bit version of Eudora is installed on this computer.
    /// </summary>
    /// <returns>True if Eudora is installed; False otherwise.</returns>
    public static bool Is64Installed()
    {
      // The 64-bit registry is only found on 64-bit operating systems.
      if (!Environment.Is64BitOperatingSystem)
      {
        // On a 32-bit system the callers fall through to Is32Installed.
        return false;
      }

      // If the current user key could not be found, it may indicate that Eudora is not yet installed.
      bool succeeded = GetVersion(RegistryManager.BaseKeys.CurrentUser64, KeyPath, out s_version);

      // The current user hive wins over local machine. Every attempt overwrites s_version, so it
      // ends up holding the result of the last hive tried, or null if all failed.
      if (!succeeded)
      {
        // Test the local machine key, this time.
        succeeded = GetVersion(RegistryManager.BaseKeys.LocalMachine64, KeyPath, out s_version);
      }

      return succeeded;
    }

    /// <summary>
    /// Determines whether the 32-bit version of Eudora is installed on this computer.
    /// </summary>
    /// <returns>True if Eudora is installed; False otherwise.</returns>
    public static bool Is32Installed()
    {
      // If the current user key could not be found, it may indicate that Eudora is not yet installed.
      bool succeeded = GetVersion(RegistryManager.BaseKeys.CurrentUser32, KeyPath, out s_version);

      if (!succeeded)
      {
        // Test the local machine key, this time.
        succeeded = GetVersion(RegistryManager.BaseKeys.LocalMachine32, KeyPath, out s_version);
      }

      return succeeded;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Gets the version of Eudora, if it is installed. The version number is formated
    /// as M: major, m: minor, c: prebuild (code), bbbb: build.
    /// </summary>
    /// <param name="registryKey">The base registry key to analyze.</param>
    /// <param name="subKey">The subKey to analyze.</param>
    /// <param name="productVersion">The product version (M.m.c.bbbb).</param>
    /// <returns>True if the version could be obtained; False otherwise.</returns>
    private static bool GetVersion(SystemInterface.Microsoft.Win32.IRegistryKey registryKey, string subKey, out string productVersion)
    {
      // The out value must be set before any early return. Null marks a failed lookup, and callers
      // store it straight into s_version.
      productVersion = null;
      string registryContent;

      // Query the registry.
      using (RegistryManager manager = new RegistryManager(registryKey))
      {
        // The "current" value under the CommandLine key holds the executable path, possibly quoted
        // and followed by arguments. A missing value gives null.
        registryContent = manager.ReadString(subKey, "current", null);
      }

      // Make sure the registry content is not null.
      if (string.IsNullOrEmpty(registryContent))
      {
        return false;
      }

      // Convert the registry content to lower case.
      registryContent = registryContent.ToLowerInvariant();

      // Search for eudora.exe in the register.
      int index = registryContent.IndexOf("eudora.exe", StringComparison.Ordinal);

      // Make sure we found a value.
      string pathToExe = null;
      // The offset plus 10, the length of "eudora.exe", cuts the text right after the first
      // occurrence of the file name, which drops trailing arguments, and quotes are then removed.
      // For example, "c:\eudora\eudora.exe" /x becomes c:\eudora\eudora.exe. The path stays
      // lower-cased.
      if (index > -1)
      {
        // The full path to eudora.exe is the first characters of the registry content.
        pathToExe = registryContent.Substring(0, index + 10).Replace("\"", string.Empty);
      }

      // Make sure eudora.exe exist.
      if (string.IsNullOrEmpty(pathToExe) || !File.Exists(pathToExe))
      {
        // A registry entry pointing to a missing file counts as not installed.
        return false;
      }

      // Gets the version of eudora.exe.
      FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(pathToExe);
      productVersion = fileVersion.FileVersionText();

      return true;
    }

    #endregion
  }
}
