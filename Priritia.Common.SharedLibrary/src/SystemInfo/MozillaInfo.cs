namespace Priritia.Common.SharedLibrary.SystemInfo
{
  using global::System;
  using global::System.Diagnostics;
  using global::System.IO;
  using Priritia.Common.SharedLibrary.System.Diagnostics;
  using Priritia.Common.SharedLibrary.System.Registry;

  /// <summary>
  /// Obtains information about Mozilla applications on this computer.
  /// </summary>
  public abstract class MozillaInfo
  {
    #region Private Constants

    /// <summary>
    /// Mozilla key in local machine registry
    /// </summary>
    private const string MozillaLmKey = @"SOFTWARE\Mozilla";

    /// <summary>
    /// PathToExe entry
    /// </summary>
    private const string MozillaPathToExeValue = "PathToExe";

    /// <summary>
    /// CurrentVersion entry
    /// </summary>
    private const string MozillaCurrentVersionValue = "CurrentVersion";

    #endregion

    #region Public Methods

    /// <summary>
    /// Gets the version of the specified Mozilla program, if it is installed. The version number is formated
    /// as M: major, m: minor, c: prebuild (code), bbbb: build.
    /// </summary>
    /// <param name="registryKey">The base registry key to analyze.</param>
    /// <param name="appKey">Value used to specify the program (Thunderbird, Firefox or Eudora-OSE).</param>
    /// <param name="productVersion">The product version (M.m.c.bbbb).</param>
    /// <returns>True if the version could be obtained; False otherwise.</returns>
    public static bool GetVersion(SystemInterface.Microsoft.Win32.IRegistryKey registryKey, string appKey, out string productVersion)
    {
      // This is assigned before any early return, so every failure path leaves null.
      productVersion = null;
      string registryContent;

      // Query the registry.
      using (RegistryManager manager = new RegistryManager(registryKey))
      {
        // Find the software version in the registry.
        string version = manager.ReadString(MozillaLmKey + "\\" + appKey, MozillaCurrentVersionValue, null);

        // Make sure the registry entry is not null.
        if (string.IsNullOrEmpty(version))
        {
          // Without CurrentVersion the version-specific subkey cannot be built. For example, a
          // CurrentVersion of X leads to SOFTWARE\Mozilla\<appKey>\X\Main.
          return false;
        }

        // Get the PathToExe.
        registryContent = manager.ReadString(MozillaLmKey + "\\" + appKey + "\\" + version + "\\Main", MozillaPathToExeValue, null);

        // Make sure the registry content is not null and that the file exists.
        if (string.IsNullOrEmpty(registryContent) || !File.Exists(registryContent))
        {
          // The path is taken as stored, with no quote stripping, so a quoted value fails
          // File.Exists and counts as not installed. The same SOFTWARE\Mozilla path is used under
          // whichever base key was passed in, including current user.
          return false;
        }
      }

      // Reading the file version needs only the path, so this runs after the registry manager is
      // disposed.
      FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(registryContent);
      productVersion = fileVersion.FileVersionText();

      return true;
    }

    #endregion
  }
}
