/*
 * Wraps Path.GetDirectoryName and Path.GetExtension so that they log errors and fall back to
 * scanning the string by hand instead of throwing. Blank input, or a failure in both attempts,
 * returns an empty string.
 */
using SharpShell.Diagnostics;
using System.IO;

namespace Priritia.DesktopSearch.ShellContextMenu.System.IO {
    internal static class PathExtensions {
        public static string SafeGetDirectoryName(this string path) {
            if (string.IsNullOrWhiteSpace(path)) {
                return string.Empty;
            }

            try {
               // For a root path such as C:\, Path.GetDirectoryName returns null rather than an
               // empty string.
               return Path.GetDirectoryName(path);
            } catch (global::System.Exception e) {
                Logging.Error("Error occur while getting directory name. Try with alternate method.", e);

            }

            // Exception occur. Try with alternate method.
            try {
                // The fallback cuts the path at the last separator, so C:\dir\file gives C:\dir. A
                // path with no separator, or one that ends in a separator, gives an empty string.
                var lastIndex = path.LastIndexOf(Path.DirectorySeparatorChar);
                if (lastIndex >= 0 && lastIndex < path.Length - 1) {
                    return path.Substring(0, lastIndex);
                }
            } catch (global::System.Exception e2) {
                Logging.Error("Error occur while getting directory name from alternate method.", e2);
            }

            return string.Empty;
        }

        public static string SafeGetExtension(this string path) {
            if (string.IsNullOrWhiteSpace(path)) {
                return string.Empty;
            }

            try {
               return Path.GetExtension(path);
            } catch (global::System.Exception e) {
                Logging.Error("Error occur while getting the path file extension. Try with alternate method.", e);
            }

            // Exception occur. Try with alternate method.
            try {
                // The fallback takes the text from the last dot onward, so a.txt gives .txt. A
                // path with no dot, or one ending in a dot such as a., gives an empty string.
                var lastIndex = path.LastIndexOf('.');
                if (lastIndex < 0 || path.Length - lastIndex < 2) {
                    return string.Empty;
                }

                if (lastIndex >= 0 && lastIndex < path.Length) {
                    return path.Substring(lastIndex);
                }
            } catch (global::System.Exception e2) {
                Logging.Error("Error occur while getting the path file extension from alternate method.", e2);
            }

            return string.Empty;
        }


    }
}
