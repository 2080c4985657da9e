// Stand-in for SystemInterface.Microsoft.Win32.IRegistry from the SystemWrapper package, which
// NuGet does not serve here: only the base keys that the shared library opens.
namespace SystemInterface.Microsoft.Win32
{
    /// <summary>
    /// The registry's base keys, each opened anew on every read.
    /// </summary>
    public interface IRegistry
    {
        IRegistryKey ClassesRoot { get; }

        IRegistryKey CurrentUser32 { get; }

        IRegistryKey CurrentUser64 { get; }

        IRegistryKey LocalMachine32 { get; }

        IRegistryKey LocalMachine64 { get; }
    }
}
