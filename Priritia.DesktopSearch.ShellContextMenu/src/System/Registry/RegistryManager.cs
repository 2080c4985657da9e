using Microsoft.Win32;

namespace Priritia.DesktopSearch.ShellContextMenu.System.Registry {

    /// <summary>
    /// Read-only helper over one base key, whose lookups return a default, false or null instead of
    /// throwing.
    /// </summary>
    public class RegistryManager : global::System.IDisposable {
        private bool m_disposed;

        /// <summary>
        /// Create a <see cref="RegistryManager" /> with the specified managed code registry wrapper base key.
        /// </summary>
        /// <param name="baseKey">The Microsoft.Win32.RegistryKey to use.</param>
        public RegistryManager ( RegistryKey baseKey ) {

            // The manager takes ownership of the key, and disposing the manager disposes it.
            BaseRegistryKey = baseKey;
        }

        /// <summary>
        /// The base Microsoft.Win32.RegistryKey.
        /// </summary>
        public RegistryKey BaseRegistryKey {
            get;
        }

        /// <summary>
        /// Obtains a string value that indicates if a registry entry value exists in the 
        /// Windows registry.
        /// </summary>
        /// <param name="keyPath">The key path.</param>
        /// <param name="valueName">Name of the value.</param>
        /// <param name="defaultValue">The default value to return if the registry value is not found.</param>
        /// <returns>The string value of the registry key.</returns>
        public string ReadString ( string keyPath, string valueName, string defaultValue ) {
            try {
                //	Check if the value key exists
                bool keyValueExists = ValueExists ( keyPath, valueName );
                // A missing key and a missing value both count as absent here, and either one
                // returns the default.
                if ( !keyValueExists ) {
                    return defaultValue;
                }

                //	The key value exists, so get it and convert it to a string
                var valueObject = GetValue ( keyPath, valueName );
                // A value of a non-string kind, such as a DWORD, gives null from the cast, not the
                // default.
                return valueObject as string;
            }
            catch ( global::System.Exception ) {
            }

            return defaultValue;
        }

        /// <summary>
        /// Determines whether the specified registry key path exists.
        /// </summary>
        /// <param name="keyPath">The key path.</param>
        /// <param name="valueName">Name of the value.</param>
        /// <returns>true, if the registry key value exists.</returns>
        public bool ValueExists ( string keyPath, string valueName ) {
            // A key that OpenSubKey cannot find gives null, and the null-conditional call then
            // yields false. Exceptions such as access denied also give false.
            try {
                //	Open the key
                using ( RegistryKey valueKey = BaseRegistryKey.OpenSubKey ( keyPath ) ) {
                    //	If the path is not found, return false.
                    return valueKey?.GetValue ( valueName ) != null;
                }
            }
            catch ( global::System.Exception ) {
                return false;
            }
        }

        /// <summary>
        /// Gets a registry key value.
        /// </summary>
        /// <param name="keyPath">The key path.</param>
        /// <param name="valueName">Name of the value.</param>
        /// <returns>The value object, or null if it cannot be found.</returns>
        public object GetValue ( string keyPath, string valueName ) {
            try {
                //	Check the key exists.
                if ( !KeyExists ( keyPath ) ) {
                    return null;
                }

                using ( RegistryKey keyValue = BaseRegistryKey.OpenSubKey ( keyPath ) ) {
                    //	If the path is not found, return null.
                    return keyValue?.GetValue ( valueName );
                }
            }
            catch ( global::System.Exception ) {
            }

            return null;
        }

        /// <summary>
        /// Determines whether the specified registry key path exists.
        /// </summary>
        /// <param name="keyPath">The registry key path.</param>
        /// <returns>true, if the registry key exists.</returns>
        public bool KeyExists ( string keyPath ) {
            try {
                //	Open the key
                using ( RegistryKey keyValue = BaseRegistryKey.OpenSubKey ( keyPath ) ) {
                    //	If the path is not found, return false.
                    return keyValue != null;
                }
            }
            catch ( global::System.Exception ) {
                return false;
            }
        }

        /// <summary>
        /// Disposes the registry manager.
        /// </summary>
        public void Dispose () {
            // There is no finalizer, so Dispose(false) never runs from this class.
            Dispose ( true );
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected virtual void Dispose ( bool disposing ) {
            // Repeated calls are no-ops, so the base key is disposed at most once.
            if ( m_disposed ) {
                return;
            }

            if ( disposing ) {
                BaseRegistryKey.Dispose ();
            }

            m_disposed = true;
        }
    }

}
