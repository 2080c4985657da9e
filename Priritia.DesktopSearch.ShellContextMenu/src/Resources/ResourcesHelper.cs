using Priritia.DesktopSearch.Common.Configuration;
using Priritia.DesktopSearch.ShellContextMenu.Base;
using Priritia.DesktopSearch.ShellContextMenu.System.Registry;
using System.IO;

namespace Priritia.DesktopSearch.ShellContextMenu.Resources {
    /// <summary> Helper class to read cds setup resources from registry.
    /// </summary>
    public static class ResourcesHelper {
        /// <summary>
        /// Gets the cds installation directory from registry.
       /// // e.g. C:\Program Files\Priritia\Priritia Desktop Search
        /// </summary>
        /// <returns></returns>
        public static string CdsInstallationDirectory () {
            // The fallback is built from the Program Files folder, which a 32-bit process sees as
            // the x86 folder.
            return ReadInstallRegValue ( "InstallDir", Path.Combine ( ProgramFiles (), Config.CompanyPathPart, Config.EditionPathPart ) );
        }

        /// <summary>
        /// Gets the cds user interface language from registry.
       /// // e.g. en
        /// </summary>
        /// <returns></returns>
        public static string CdsUiLanguage () {
            return ReadInstallRegValue ( "UILanguage", "en" );
        }

        /// <summary>
        /// Gets the value of the specified value name in the Priritia/PriritiaDesktopSearch registry key.
        /// First get the value from the registry view matching the operating system.
        /// Next, on a 64-bit operating system, get the value from the WOW6432Node Priritia/PriritiaDesktopSearch registry key.
        /// Apply also a default value for the case the Value doesn't exist.
        /// </summary>
        /// <param name="valueName">The value name.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>The value name of the registry key matching the given subkey.</returns>
        /// <seealso href="https://msdn.microsoft.com/en-us/library/microsoft.win32.registryview(v=vs.110).aspx">Wow6432Node Registry redirector entries</seealso>
        public static string ReadInstallRegValue ( string valueName, string defaultValue ) {
            // Lookup order is the OS-matching view, then the 32-bit view on a 64-bit OS, then the
            // default.
            try {
                string value;
                // The view follows OS bitness, not process bitness, so a 32-bit host still reads
                // the 64-bit view first.
                using (RegistryManager registryManager = global::System.Environment.Is64BitOperatingSystem ? new RegistryManager ( RegistryWrap.LocalMachine64 ) : new RegistryManager ( RegistryWrap.LocalMachine32 )) {
                    // A null default lets an absent value show up as null and trigger the 32-bit
                    // fallback.
                    value = ReadString ( registryManager, valueName, null );
                }

                // An empty string counts as missing, so an empty registry value still falls
                // through to the next source.
                if ( string.IsNullOrEmpty ( value ) && global::System.Environment.Is64BitOperatingSystem ) {
                    using (RegistryManager registryManager = new RegistryManager ( RegistryWrap.LocalMachine32 )) {
                        value = ReadString ( registryManager, valueName, null );
                    }
                }

                if ( string.IsNullOrEmpty ( value ) ) {
                    value = defaultValue;
                }

                return value;
            }
            catch ( global::System.Exception e ) {
                Logging.LogError ( "Error occur while reading resource name: " + valueName, e );
                return defaultValue;
            }
        }

        private static string ReadString ( RegistryManager registryManager, string valueName, string defaultValue ) {
            // For example: SOFTWARE\Priritia\Priritia Desktop Search.
            return registryManager.ReadString ( @"SOFTWARE\" + Config.CompanyPathPart + @"\" + Config.EditionPathPart, valueName, defaultValue );
        }

        private static string ProgramFiles () {
            return global::System.Environment.GetFolderPath ( global::System.Environment.SpecialFolder.ProgramFiles );
        }
    }
}
