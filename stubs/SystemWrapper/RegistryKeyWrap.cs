// Stand-in for SystemWrapper.Microsoft.Win32.RegistryKeyWrap from the SystemWrapper package, which
// NuGet does not serve here: it hands every call on to the wrapped Microsoft.Win32.RegistryKey.
using System;
using Microsoft.Win32;
using SystemInterface.Microsoft.Win32;

namespace SystemWrapper.Microsoft.Win32
{
    public class RegistryKeyWrap : IRegistryKey
    {
        private readonly RegistryKey m_key;

        public RegistryKeyWrap(RegistryKey key)
        {
            m_key = key;
        }

        public string Name => m_key.Name;

        public RegistryView View => m_key.View;

        public IRegistryKey OpenSubKey(string name)
        {
            return OpenSubKey(name, false);
        }

        /// <summary>
        /// Null where the key is missing or its path can't be opened, as on Windows: Mono throws a
        /// plain Exception for a path it can't resolve, such as one that starts with a backslash.
        /// </summary>
        public IRegistryKey OpenSubKey(string name, bool writable)
        {
            try
            {
                return Wrap(m_key.OpenSubKey(name, writable));
            }
            catch (Exception e) when (e.GetType() == typeof(Exception))
            {
                return null;
            }
        }

        public IRegistryKey CreateSubKey(string subkey)
        {
            return Wrap(m_key.CreateSubKey(subkey));
        }

        public void DeleteSubKeyTree(string subkey)
        {
            m_key.DeleteSubKeyTree(subkey);
        }

        public void DeleteValue(string name)
        {
            m_key.DeleteValue(name);
        }

        public object GetValue(string name)
        {
            return m_key.GetValue(name);
        }

        public void SetValue(string name, object value)
        {
            m_key.SetValue(name, value);
        }

        public string[] GetSubKeyNames()
        {
            return m_key.GetSubKeyNames();
        }

        public string[] GetValueNames()
        {
            return m_key.GetValueNames();
        }

        public void Dispose()
        {
            m_key.Dispose();
        }

        private static IRegistryKey Wrap(RegistryKey key)
        {
            return key == null ? null : new RegistryKeyWrap(key);
        }
    }
}
