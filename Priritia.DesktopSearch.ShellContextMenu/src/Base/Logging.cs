/*
 * Forwards messages to SharpShell's diagnostic log, prefixing each one with a fixed product tag so
 * this extension's entries can be picked out.
 */
using System;

namespace Priritia.DesktopSearch.ShellContextMenu.Base
{
    internal static class Logging
    {
        public static void Log(string message)
        {
            SharpShell.Diagnostics.Logging.Log($"Priritia Shell Menu: {message}");
        }

        public static void LogError(string message, Exception exception = null)
        {
            SharpShell.Diagnostics.Logging.Error($"Priritia Shell Menu: {message}", exception);
        }
    }
}
