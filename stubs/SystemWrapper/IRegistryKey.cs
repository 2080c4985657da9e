// Stand-in for SystemInterface.Microsoft.Win32.IRegistryKey from the SystemWrapper package, which
// NuGet does not serve here: only the members that the shared library calls.
using System;
using Microsoft.Win32;

namespace SystemInterface.Microsoft.Win32
{
    /// <summary>
    /// A registry key, as the shared library sees it.
    /// </summary>
    public interface IRegistryKey : IDisposable
    {
        string Name { get; }

        RegistryView View { get; }

        IRegistryKey OpenSubKey(string name);

        IRegistryKey OpenSubKey(string name, bool writable);

        IRegistryKey CreateSubKey(string subkey);

        void DeleteSubKeyTree(string subkey);

        void DeleteValue(string name);

        object GetValue(string name);

        void SetValue(string name, object value);

        string[] GetSubKeyNames();

        string[] GetValueNames();
    }
}
