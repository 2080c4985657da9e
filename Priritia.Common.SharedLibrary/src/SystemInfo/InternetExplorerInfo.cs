/*
 * Reports the file version of mshtml.dll in the system folder, as dotted text or as a Version, or
 * null when the file is absent. SystemPath is resolved once when the type initialises, and each
 * call re-checks the file without caching.
 */
using System;
using System.Diagnostics;
using System.IO;
using Priritia.Common.SharedLibrary.System.Diagnostics;

namespace Priritia.Common.SharedLibrary.SystemInfo
{
	public class InternetExplorerInfo
	{
		private static readonly string SystemPath = Environment.GetFolderPath(Environment.SpecialFolder.System);

		private const string MsHtmlDll = "mshtml.dll";

		public static string GetVersionText()
		{
			var msHtmlFilePath = Path.Combine(SystemPath, MsHtmlDll);

			if (!File.Exists(msHtmlFilePath))
			{
				return null;
			}

			var fileVersion = FileVersionInfo.GetVersionInfo(msHtmlFilePath);
			return fileVersion.FileVersionText();
		}

		public static Version GetVersion()
		{
			var msHtmlFilePath = Path.Combine(SystemPath, MsHtmlDll);

			if (!File.Exists(msHtmlFilePath))
			{
				return null;
			}

			var fileVersion = FileVersionInfo.GetVersionInfo(msHtmlFilePath);
			return fileVersion.FileVersion();
		}
	}
}
