/*
 * Compares the running Windows version, by major and minor numbers only, with given versions,
 * returning false on any non-NT platform. WindowsVersion supplies reference versions, and
 * IsSystemEqualsOrNewerThan combines the two other checks.
 */
using System;

namespace Priritia.Common.SharedLibrary.System
{
	/// <summary>
	/// Class containing system information
	/// </summary>
	public abstract class SystemInfos
	{
		#region Public static methods

		public class WindowsVersion
		{
			/// <summary>
			/// Each property builds a new major.minor Version per access; build and revision are
			/// never compared.
			/// </summary>
			public static Version WindowsXp => new Version(5,1);

			public static Version WindowsVista => new Version(6,0);
	
			public static Version Windows7 => new Version(6,1);
	
			public static Version Windows8 => new Version(6,2);
	
			public static Version Windows81 => new Version(6,3);
	
			public static Version Windows10 => new Version(10,0);
		}

		public static bool IsSystemEqualsTo(Version version)
		{
			try
			{
				return (PlatformID.Win32NT == Environment.OSVersion.Platform &&
				        Environment.OSVersion.Version.Major == version.Major &&
				        Environment.OSVersion.Version.Minor == version.Minor);
			}
			catch ( InvalidOperationException )
			{
				return false;
			}
		}

		public static bool IsSystemNewerThan(Version version)
		{
			try
			{
				// Example: running 6.1 against Vista 6.0 has equal majors and minor 1 > 0, so
				// true; running 10.0 against 6.3 is true on the major alone.
				return (PlatformID.Win32NT == Environment.OSVersion.Platform &&
				        ((Environment.OSVersion.Version.Major > version.Major)
				         || (Environment.OSVersion.Version.Major == version.Major
				             && Environment.OSVersion.Version.Minor > version.Minor)));
			}
			catch ( InvalidOperationException )
			{
				return false;
			}
		}

		public static bool IsSystemEqualsOrNewerThan(Version version)
		{
			try
			{
				return (PlatformID.Win32NT == Environment.OSVersion.Platform && (IsSystemEqualsTo(version) || IsSystemNewerThan(version)));
			}
			catch ( InvalidOperationException )
			{
				return false;
			}
		}
		#endregion
	}
}
