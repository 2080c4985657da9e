namespace Priritia.Common.SharedLibrary.SystemInfo
{
  using System;

  /// <summary>
  /// Structure that contains all the useful registry entries for an Outlook version.
  /// </summary>
  internal struct OutlookVersionInfo
  {
    #region Constructor

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="localMachineRegistry">The local machine registry entry.</param>
    /// <param name="currentUserRegistry">The current user registry entry.</param>
    /// <param name="version">The enum representing the outlook version.</param>
    /// <param name="isX64Only">Value that indicates if it is an X64 only version.</param>
    internal OutlookVersionInfo(string localMachineRegistry, string currentUserRegistry, OutlookInfo.Version version, bool isX64Only)
    {
      // Every property is get-only and set only here. A default instance has null registry
      // strings, the enum's zero value and IsX64Only false.
      LocalMachineRegistry = localMachineRegistry;
      CurrentUserRegistry = currentUserRegistry;
      Version = version;
      // This flag marks versions that exist only as 64-bit builds.
      IsX64Only = isX64Only;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the local machine registry entry for this Outlook version.
    /// </summary>
    internal string LocalMachineRegistry { get; }

    /// <summary>
    /// Gets the current user registry entry for this Outlook version.
    /// </summary>
    internal string CurrentUserRegistry { get; }

    /// <summary>
    /// Gets the Outlook version enum for this Outlook version.
    /// </summary>
    internal OutlookInfo.Version Version { get; }

    /// <summary>
    /// Gets value that indicates if it is an X64 only version.
    /// </summary>
    internal bool IsX64Only { get; }

    #endregion
  }
}
