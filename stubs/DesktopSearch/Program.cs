// Stand-in for the desktop search program, Priritia.DesktopSearch.exe, which this project does not
// hold. Run with no argument, it records its own folder as InstallDir, as the product's setup does;
// run with a command, it prints it and appends it as one line to received-commands.log beside itself.
using System;
using System.IO;
using Microsoft.Win32;

namespace Priritia.DesktopSearch
{
    internal static class Program
    {
        private const string InstallKeyPath = @"SOFTWARE\Priritia\Priritia Desktop Search";

        private static int Main(string[] args)
        {
            var installDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            if (args.Length == 0)
            {
                using (var key = Registry.LocalMachine.CreateSubKey(InstallKeyPath))
                {
                    key.SetValue("InstallDir", installDir);
                }

                Console.WriteLine("InstallDir recorded: " + installDir);
                return 0;
            }

            var command = string.Join(" ", args);
            Console.WriteLine("Received: " + command);
            File.AppendAllText(Path.Combine(installDir, "received-commands.log"), command + Environment.NewLine);
            return 0;
        }
    }
}
