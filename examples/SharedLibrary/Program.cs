// Calls the shared library as a program would, and prints what it finds in the registry.
//   SharedLibrary.exe [EXTENSION...] [--register FOLDER DLL]
using System;
using System.Collections.Generic;
using Priritia.Common.SharedLibrary.Diagnostic;
using Priritia.Common.SharedLibrary.Logging;
using Priritia.Common.SharedLibrary.System.Registry;
using Priritia.Common.SharedLibrary.SystemInfo;

namespace SharedLibraryExample
{
    internal static class Program
    {
        /// <summary>
        /// Prints one line per detector first, then the OutlookInfo findings, then one line per
        /// argument in order. The exit code is that of the last --register run, or 0 when no
        /// --register ran.
        /// </summary>
        private static int Main(string[] args)
        {
            // Print is given IsInstalled and GetVersion together, and the version shows only when
            // the first says installed.
            Print("Chrome", ChromeInfo.IsInstalled(), ChromeInfo.GetVersion());
            Console.WriteLine("  exe path: " + ChromeInfo.GetExePath());
            Print("Firefox", FirefoxInfo.IsInstalled(), FirefoxInfo.GetVersion());
            Print("Thunderbird", ThunderbirdInfo.IsInstalled(), ThunderbirdInfo.GetVersion());
            Print("Eudora", EudoraInfo.IsInstalled(), EudoraInfo.GetVersion());
            Print("Eudora OSE", EudoraOseInfo.IsInstalled(), EudoraOseInfo.GetVersion());
            Print("Lotus Notes", LotusNotesInfo.IsInstalled(), LotusNotesInfo.GetVersion());
            Print("Windows Live Mail", WindowsLiveMailInfo.IsInstalled(), WindowsLiveMailInfo.GetVersion());
            // InternetExplorerInfo is asked only for its version text, and a null text counts as
            // not installed, so the one value feeds both arguments.
            var internetExplorerVersion = InternetExplorerInfo.GetVersionText();
            Print("Internet Explorer", internetExplorerVersion != null, internetExplorerVersion);

            var outlook = new OutlookInfo();
            Console.WriteLine($"Outlook: {outlook.GetOutlookVersion()} ({outlook.PrintableVersion})");
            // Read after GetOutlookVersion but printed only at the end, beside the registry
            // messages.
            var outlookMessages = OutlookInfo.ReadMessages();
            // The product version and build come back through out parameters, and their return
            // values are not used.
            outlook.GetProductVersionString(out var productVersion);
            outlook.GetProductBuildNumber(out var buildNumber);
            Console.WriteLine($"  product version: {productVersion}, build: {buildNumber}");
            Console.WriteLine($"  default profile: {outlook.GetDefaultProfileName()}");
            Console.WriteLine($"  folder: {outlook.OutlookDirectory}, 64-bit: {outlook.Is64Bits}");
            Console.WriteLine($"  prompts for a profile: {outlook.HasPromptForProfileSelectionFlag}, VSTO runtime: {outlook.IsVstoRuntimeInstalled()}");

            var exitCode = 0;
            for (var i = 0; i < args.Length; i++)
            {
                // --register takes the next two arguments, folder then DLL, and skips past them.
                // With fewer than two left it falls to the else branch, so "x --register" prints a
                // line for "--register" as if it were an extension.
                if (args[i] == "--register" && i + 2 < args.Length)
                {
                    // RegisterDll takes the folder first and the DLL second, the reverse of the
                    // order in the message below.
                    exitCode = DllRegistering.RegisterDll(args[i + 1], args[i + 2]);
                    Console.WriteLine($"Registering {args[i + 2]} in {args[i + 1]}: exit code {exitCode}");
                    i += 2;
                }
                else
                {
                    // Each argument is passed on as given, and PrintingTests expect both ".ext"
                    // and "ext" forms to work.
                    Console.WriteLine($"{args[i]} printable with the Windows shell: {RegistryManager.IsPrintableWithWindowsShell(args[i])}");
                }
            }

            PrintMessages("Outlook", outlookMessages);
            PrintMessages("Registry", RegistryManager.ReadMessages());
            return exitCode;
        }

        private static void Print(string program, bool isInstalled, string version)
        {
            Console.WriteLine(isInstalled ? $"{program}: installed, version {version}" : $"{program}: not installed");
        }

        /// <summary>
        /// One line per message, prefixed with the source and the message's LogLevel; an empty list
        /// prints nothing.
        /// </summary>
        private static void PrintMessages(string source, IList<SharedLogging.ISharedLog> messages)
        {
            foreach (var message in messages)
            {
                Console.WriteLine($"{source} {message.LogLevel}: {message.Message}");
            }
        }
    }
}
