/*
 * Turns the four file-version parts of a FileVersionInfo into dotted text, into text from a
 * caller's composite format, into a System.Version, or into one ulong. The ulong is made by
 * zero-padding each part to a fixed width with the format Mask builds, then joining the digits.
 */
using System;
using System.Diagnostics;

namespace Priritia.Common.SharedLibrary.System.Diagnostics
{
	public static class FileVersionInfoExtension
	{
		public static string FileVersionText(this FileVersionInfo fileVersionInfo)
		{
			return $"{fileVersionInfo.FileMajorPart}.{fileVersionInfo.FileMinorPart}.{fileVersionInfo.FileBuildPart}.{fileVersionInfo.FilePrivatePart}";
		}

		public static ulong FileVersionLong(this FileVersionInfo fileVersionInfo, int majorPartLength, int minorPartLength, int buildPartLength, int privatePartLength)
		{
			return ulong.Parse(
			               string.Format("{0:" + Mask(majorPartLength) + "}{1:" + Mask(minorPartLength) + "}{2:" + Mask(buildPartLength) + "}{3:" + Mask(privatePartLength) + "}",
			                             fileVersionInfo.FileMajorPart, fileVersionInfo.FileMinorPart, fileVersionInfo.FileBuildPart, fileVersionInfo.FilePrivatePart));
		}

		public static string FileVersionFormatText(this FileVersionInfo fileVersionInfo, string format)
		{
			return string.Format(format, fileVersionInfo.FileMajorPart, fileVersionInfo.FileMinorPart, fileVersionInfo.FileBuildPart, fileVersionInfo.FilePrivatePart);
		}

		public static Version FileVersion(this FileVersionInfo fileVersionInfo)
		{
			return new Version(fileVersionInfo.FileMajorPart, fileVersionInfo.FileMinorPart, fileVersionInfo.FileBuildPart, fileVersionInfo.FilePrivatePart);
		}

		/// <summary>
		/// Returns length zeros, e.g. 3 gives "000", used as a custom numeric format; zero or a
		/// negative length gives an empty string.
		/// </summary>
		private static string Mask(int length)
		{
			var rep = string.Empty;
			for (var i = 0; i < length; i++)
				rep += "0";
			return rep;
		}
	}
}
