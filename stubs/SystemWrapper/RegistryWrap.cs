// Stand-in for SystemWrapper.Microsoft.Win32.RegistryWrap from the SystemWrapper package, which
// NuGet does not serve here: it hands every call on to Microsoft.Win32.RegistryKey.
using Microsoft.Win32;
using SystemInterface.Microsoft.Win32;

namespace SystemWrapper.Microsoft.Win32
{
    /// <summary>
    /// Opens each base key in the view its name gives.
    /// </summary>
    public class RegistryWrap : IRegistry
    {
        public IRegistryKey ClassesRoot => Open(RegistryHive.ClassesRoot, RegistryView.Default);

        public IRegistryKey CurrentUser32 => Open(RegistryHive.CurrentUser, RegistryView.Registry32);

        public IRegistryKey CurrentUser64 => Open(RegistryHive.CurrentUser, RegistryView.Registry64);

        public IRegistryKey LocalMachine32 => Open(RegistryHive.LocalMachine, RegistryView.Registry32);

        public IRegistryKey LocalMachine64 => Open(RegistryHive.LocalMachine, RegistryView.Registry64);

        private static IRegistryKey Open(RegistryHive hive, RegistryView view)
        {
            return new RegistryKeyWrap(RegistryKey.OpenBaseKey(hive, view));
        }
    }
}
