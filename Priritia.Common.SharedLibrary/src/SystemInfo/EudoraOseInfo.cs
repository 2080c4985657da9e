namespace Priritia.Common.SharedLibrary.SystemInfo
{
  using global::System;
  using Priritia.Common.SharedLibrary.System.Registry;

  /// <summary>
  /// Obtains information about the Eudora OSE program on this computer.
  /// </summary>
  public class EudoraOseInfo : MozillaInfo
  {
    #region Private Constants

    /// <summary>
    /// Path to Eudora OSE key
    /// </summary>
    private const string EudoraOseKey = "Eudora OSE";

    #endregion

    #region Private Fields

    /// <summary>
    /// Retry date
    /// </summary>
    private static DateTime s_retryDate = DateTime.MinValue;

    /// <summary>
    /// Eudora OSE version
    /// </summary>
    private static string s_version;

    /// <summary>
    /// Is Eudora OSE installed?
    /// </summary>
    private static bool s_isInstalled;

    #endregion

    #region Public Methods

    /// <summary>
    /// Gets the version of Eudora OSE, if it is installed.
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

        // Not installed returns null immediately. The 30-second cache window still starts, and
        // s_version was left null by the failed probes.
        if (!isInstalled)
        {
          return null;
        }
      }

      // Within 30 seconds of the last probe, the cached value is returned. These static fields are
      // separate from EudoraInfo's, so each program keeps its own cache.
      return s_version;
    }

    /// <summary>
    /// Determines whether Eudora OSE is installed on this computer.
    /// </summary>
    /// <returns>True if Eudora OSE is installed; False otherwise.</returns>
    public static bool IsInstalled()
    {
      // This shares s_retryDate with GetVersion(), so a probe here also serves version requests.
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
    /// Determines whether the 64-bit version of Eudora OSE is installed on this computer.
    /// </summary>
    /// <returns>True if Eudora OSE is installed; False otherwise.</returns>
    public static bool Is64Installed()
    {
      // The 64-bit registry is only found on 64-bit operating systems.
      if (!Environment.Is64BitOperatingSystem)
      {
        // Only 32-bit systems skip this, leaving the check to Is32Installed.
        return false;
      }

      // If the current user key could not be found, it may indicate that Eudora OSE is not yet installed.
      bool succeeded = GetVersion(RegistryManager.BaseKeys.CurrentUser64, EudoraOseKey, out s_version);

      // The three-argument GetVersion resolves to MozillaInfo.GetVersion, which reads
      // SOFTWARE\Mozilla\Eudora OSE. Current user is tried before local machine.
      if (!succeeded)
      {
        // Test the local machine key, this time.
        succeeded = GetVersion(RegistryManager.BaseKeys.LocalMachine64, EudoraOseKey, out s_version);
      }

      // s_version holds the result of the last hive tried, or null if all failed.
      return succeeded;
    }

    /// <summary>
    /// Determines whether the 32-bit version of Eudora OSE is installed on this computer.
    /// </summary>
    /// <returns>True if Eudora OSE is installed; False otherwise.</returns>
    public static bool Is32Installed()
    {
      // If the current user key could not be found, it may indicate that Eudora OSE is not yet installed.
      bool succeeded = GetVersion(RegistryManager.BaseKeys.CurrentUser32, EudoraOseKey, out s_version);

      // Local machine is consulted only when the current user hive gave no usable executable.
      if (!succeeded)
      {
        // Test the local machine key, this time.
        succeeded = GetVersion(RegistryManager.BaseKeys.LocalMachine32, EudoraOseKey, out s_version);
      }

      return succeeded;
    }

    #endregion
  }
}
