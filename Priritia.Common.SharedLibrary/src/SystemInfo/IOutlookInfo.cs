namespace Priritia.Common.SharedLibrary.SystemInfo
{
    /// <summary>
    /// Gives information about the outlook application using the outlook binary files.
    /// </summary>
    public interface IOutlookInfo
    {
        /// <summary>
        /// Every member is read-only. Failures come back as false with an out string, or as an
        /// empty profile name, rather than as exceptions.
        /// </summary>
        string OutlookDirectory { get; }

        /// <summary>
        /// Gets the exit code from the GetProductVersionString.py script.
        /// </summary>
        /// <param name="productVersion">Outlook product version.</param>
        /// <returns>True if there was no error while reading the version, false otherwise.</returns>
        bool GetProductVersionString(out string productVersion);

        /// <summary>
        /// Get the version of outlook.
        /// </summary>
        /// <returns>Types of outlook version.</returns>
        OutlookInfo.Version GetOutlookVersion();

        /// <summary>
        /// Gets the exit code from the GetProductBuildNumber.py script.
        /// </summary>
        /// <param name="outlookBuildNumber">Out param for the build number.</param>
        /// <returns>True if there was no error while getting build number, false otherwise.</returns>
        bool GetProductBuildNumber(out string outlookBuildNumber);

        /// <summary>
        /// RunGetDefaultProfileScript to retrieve the name of outlook default profile.
        /// </summary>
        /// <returns>The default profile name. Empty string if it fail.</returns>
        string GetDefaultProfileName();

        /// <summary> True if the outlook runtime is 64 bits, false otherwise. </summary>
        bool Is64Bits { get; }

        /// <summary>
        /// True if the outlook prompt for profile selection is selected, false otherwise.
        /// </summary>
        bool HasPromptForProfileSelectionFlag { get; }

        /// <summary>
        /// Gets the execute version text.
        /// </summary>
        string PrintableVersion { get; }
        /// <summary>
        /// Determines if the Vsto Runtime is installed.
        /// </summary>
        /// <returns>True if the Vsto Runtime is installed, false otherwise.</returns>
        bool IsVstoRuntimeInstalled();
    }
}
