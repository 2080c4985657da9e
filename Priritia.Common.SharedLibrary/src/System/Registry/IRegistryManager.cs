using SystemInterface.IO;
using SystemInterface.Microsoft.Win32;
using System;
using System.Collections.Generic;

namespace Priritia.Common.SharedLibrary.System.Registry
{
    /// <summary>
    /// Disposable: ChromeInfo creates one per lookup inside a using block. With the defaultValue
    /// overloads, passing null makes a missing value come back as null instead of the value the
    /// shorter overloads return.
    /// </summary>
    public interface IRegistryManager : IDisposable
    {
        /// <summary>
        /// Register view of the registry we are working in.
        /// </summary>
        Microsoft.Win32.RegistryView RegistryView { get; }

        /// <summary>
        /// Determines whether the specified key exists.
        /// </summary>
        /// <param name="keyPath">The sub key.</param>
        /// <returns>True if key exists otherwise false.</returns>
        bool KeyExists(string keyPath);

        /// <summary>
        /// Determines whether the specified key exists.
        /// </summary>
        /// <param name="keyPath">The sub key.</param>
        /// <param name="throwOnException"> Indicate if exceptions should be thrown in production environment.</param>
        /// <returns>True if key exists otherwise false.</returns>
        bool KeyExists(string keyPath, bool throwOnException);

        /// <summary>
        /// Determines whether the specified value name exists in the subkey
        /// </summary>
        /// <param name="keyPath">The sub key.</param>
        /// <param name="valueName">Name of the value to verify existence.</param>
        /// <returns>True if value exists otherwise false.</returns>
        bool ValueExists(string keyPath, string valueName);

        /// <summary>
        /// Determines whether the specified value name exists in the subkey
        /// </summary>
        /// <param name="keyPath">The sub key.</param>
        /// <param name="valueName">Name of the value to verify existence.</param>
        /// <param name="throwOnException"> Indicate if exceptions should be thrown in production environment.</param>
        /// <returns>True if value exists otherwise false.</returns>
        bool ValueExists(string keyPath, string valueName, bool throwOnException);

        bool ReadBinary(string keyPath, string valueName, IStream valueStream);

        /// <summary>
        /// Reads the string.
        /// </summary>
        /// <param name="keyPath">The sub key.</param>
        /// <param name="valueName">Name of the value.</param>
        /// <returns>Returns the string found in the given registry value. Returns empty if the string cannot be found.</returns>
        string ReadString(string keyPath, string valueName);

        /// <summary>
        /// Reads the string.
        /// </summary>
        /// <param name="keyPath">The sub key.</param>
        /// <param name="valueName">Name of the value.</param>
        /// <param name="defaultValue">Default Value</param>
        /// <returns>Returns the string found in the given registry value. Returns the default value if the string cannot be found.</returns>
        string ReadString(string keyPath, string valueName, string defaultValue);

        /// <summary>
        /// Reads the integer value from the registry.
        /// </summary>
        /// <param name="keyPath">The sub key.</param>
        /// <param name="valueName">Name of the value.</param>
        /// <returns>Returns the  value found in the registry in the given registry value.
        /// Returns null if the value cannot be found.</returns>
        int? ReadInteger(string keyPath, string valueName);

        /// <summary>
        /// Reads the integer.
        /// </summary>
        /// <param name="keyPath">The sub key.</param>
        /// <param name="valueName">Name of the value.</param>
        /// <param name="defaultValue">Default Value.</param>
        /// <returns>Returns the integer value found in the given registry value. Returns the default value if the integer cannot be found.</returns>
        int? ReadInteger(string keyPath, string valueName, int? defaultValue);

        /// <summary>
        /// Writes the value.
        /// </summary>
        /// <param name="keyPath">The sub key.</param>
        /// <param name="valueName">Name of the value.</param>
        /// <param name="value">Value to write.</param>
        /// <param name="createSubKeyPathIfDoesNotExist">Indicates if a subkey must be created if it does not exist.</param>
        /// <exception cref="ArgumentException"> If the registryManager is not open for writing or if
        /// the parent registry key client is null</exception>
        void WriteValue(string keyPath, string valueName, object value, bool createSubKeyPathIfDoesNotExist);

        /// <summary>
        /// Deletes the value.
        /// </summary>
        /// <param name="keyPath">The sub key.</param>
        /// <param name="valueName">Name of the value.</param>
        /// <exception cref="ArgumentException">
        /// If the registryManager is not open for writing or if
        /// the parent registry key client is null
        /// </exception>
        void DeleteValue(string keyPath, string valueName);

        /// <summary>
        /// Deletes a key.
        /// </summary>
        /// <param name="keyPath">Subkey of the key to delete.</param>
        /// <exception cref="ArgumentException">
        /// If the registry key is not opened in readwrite mode, if the key
        /// does not exist or if the parent registry key does not exist.
        /// </exception>
        void DeleteKey(string keyPath);

        /// <summary>
        /// Reads the long.
        /// </summary>
        /// <param name="keyPath">The sub key.</param>
        /// <param name="valueName">Name of the value.</param>
        /// <returns>Returns the long value found in the registry in the given registry value.
        /// Returns null if the value cannot be found.</returns>
        long? ReadLong(string keyPath, string valueName);

        /// <summary>
        /// Reads the long.
        /// </summary>
        /// <param name="keyPath">The sub key.</param>
        /// <param name="valueName">Name of the value.</param>
        /// <param name="defaultValue">Default Value</param>
        /// <returns>Returns the long value found in the given registry value.
        /// Returns the default value if the long cannot be found.</returns>
        long? ReadLong(string keyPath, string valueName, long? defaultValue);

        /// <summary>
        /// Reads the bool.
        /// </summary>
        /// <param name="keyPath">The sub key.</param>
        /// <param name="valueName">Name of the value.</param>
        /// <returns>Returns the bool value found in the registry in the given registry value.
        /// Returns null if the value cannot be found.</returns>
        bool? ReadBoolean(string keyPath, string valueName);

        /// <summary>
        /// Reads the boolean.
        /// </summary>
        /// <param name="keyPath">The sub key.</param>
        /// <param name="valueName">Name of the value.</param>
        /// <param name="defaultValue">Default Value.</param>
        /// <returns>Returns the boolean value found in the given registry value.
        /// Returns the default value if the boolean cannot be found.</returns>
        bool? ReadBoolean(string keyPath, string valueName, bool? defaultValue);

        /// <summary>
        /// Gets the names of all subkeys contained in the parent registry key client.
        /// </summary>
        /// <param name="keyPath"> Registry key path. </param>
        /// <returns>An array of strings containing the names of the subkeys.</returns>
        string[] GetSubKeyNames(string keyPath);

        /// <summary>
        /// Gets the names of all subkeys contained in the parent registry key client.
        /// </summary>
        /// <param name="keyPath"> Registry key path. </param>
        /// <param name="throwOnException"> Indicate if exceptions should be thrown in production environment.</param>
        /// <returns>An array of strings containing the names of the subkeys.</returns>
        /// <exception cref="System.Security.SecurityException">User who is disabled the visibility of the specified sub key in the registry 
        /// hence SecurityException has been thrown.
        /// </exception>
        string[] GetSubKeyNames(string keyPath, bool throwOnException);

        /// <summary>
        /// Gets the names of all subkeys contained in the parent registry key client.
        /// Stills contains the basekey name in the names sent back by the function
        /// as is in the registry.
        /// </summary>
        /// <param name="keyPath">Directory where to retrieve subkeys.</param>
        /// <returns>A list of strings containing the names of the subkeys.</returns>
        IList<RegistryEntryName> GetSubKeyNamesWithBaseKey(string keyPath);

        /// <summary>
        /// Gets all of the value names in a specific key.
        /// </summary>
        /// <param name="keyPath"> Registry key path. </param>
        /// <returns>An array of strings containing the value names.</returns>
        string[] GetValueNames(string keyPath);

        /// <summary>
        /// Gets the value names contained in the parent registry key client.
        /// Stills contains the basekey name in the names sent back by the function
        /// as is in the registry.
        /// </summary>
        /// <param name="keyPath">Directory where to retrieve value names.</param>
        /// <returns>A list of strings containing the value names.</returns>
        IList<RegistryEntryName> GetValueNamesWithBaseKey(string keyPath);

        /// <summary>
        /// Return the object corresponding to value key of the specified keyPath.
        /// </summary>
        /// <param name="keyPath">The sub key.</param>
        /// <param name="valueName">Name of the object value pair which needed to be retrieved.</param>
        /// <returns>Returns the object value if key and value exits else string.Empty gets returned.</returns>
        object GetValue(string keyPath, string valueName);

        /// <summary>
        /// Return the object corresponding to value key of the specified keyPath.
        /// </summary>
        /// <param name="keyPath">The sub key.</param>
        /// <param name="valueName">Name of the object value pair which needed to be retrieved.</param>
        /// <param name="defaultValue">Default Value.</param>
        /// <returns>If key and value exits the object value gets returned else the default value.</returns>
        object GetValue(string keyPath, string valueName, object defaultValue);

        /// <summary> Check if this registry manager has equal or higher priority than antother registry manager.
        /// Registry priority order is (in high to low priority order):
        /// LocalMachine, CurrentUser, ClassesRoot, Users, PerformanceData, CurrentConfiguration, DynamicData .
        /// LocalMachine walk up to the head of the registry highest priority base key.
        /// </summary>
        /// <param name="registryManager">IRegistryManager to compare with.</param>
        /// <returns>True if this registry manager has equal or higher priority.</returns>
        bool IsAtLeastAsHighInPriority(IRegistryManager registryManager);

        /// <summary>
        /// Creates a new subkey.
        /// </summary>
        /// <param name="keyPath">Key path of subkey to create</param>
        void CreateSubKey(string keyPath);
    }
    /// <summary>
    /// Structure used to store a registry entry name along side its source RegistryManager
    /// </summary>
    public struct RegistryEntryName
    {
        /// <summary>
        /// default(RegistryEntryName) has a null Name and a null SourceRegistryManager.
        /// </summary>
        public string Name;
        /// <summary>
        /// A struct copy copies only this reference, so all copies share one manager. Disposing it
        /// affects every copy.
        /// </summary>
        public IRegistryManager SourceRegistryManager;
    }
}
