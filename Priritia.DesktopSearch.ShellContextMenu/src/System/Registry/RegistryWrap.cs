using Microsoft.Win32;

namespace Priritia.DesktopSearch.ShellContextMenu.System.Registry {
    /// <summary>
    /// Represents static members that are used to access the registry.
    /// </summary>
    public class RegistryWrap {
        /// <summary>
        /// The HKEY_LOCAL_MACHINE registry key hive for 32-bit registry view.
        /// </summary>
        public static RegistryKey LocalMachine32 {
            // Failure to open the hive, for example when the 32-bit view is unavailable, yields
            // null instead of throwing, so callers must expect a null key.
            get {
                try {
                    return RegistryKey.OpenBaseKey ( RegistryHive.LocalMachine, RegistryView.Registry32 );
                }
                catch ( global::System.Exception ) {

                }

                return null;
            }
        }

        /// <summary>
        /// The HKEY_LOCAL_MACHINE registry key hive for 64-bit registry view.
        /// </summary>
        public static RegistryKey LocalMachine64 {
            // Any exception from opening the 64-bit view is swallowed and null is returned.
            get {
                try {
                    return RegistryKey.OpenBaseKey ( RegistryHive.LocalMachine, RegistryView.Registry64 );
                }
                catch ( global::System.Exception ) {

                }

                return null;
            }
        }
    }
}
