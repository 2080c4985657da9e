/*
 * Checks the SystemInfo detectors against registry entries and files that a RegistrySandbox sets
 * up. Each test writes the keys a detector reads, under CurrentUser or LocalMachine, and points
 * them at a file made by VersionedFile. It then expects the detector to report that file as
 * installed, with the Version constant as its version. Because answers are kept between calls, the
 * order of calls within a test matters. LotusNotes_FileVersionElseTheVersionValue shows that a
 * later probe can replace the kept version.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Priritia.Common.SharedLibrary.SystemInfo;
using Xunit;

namespace Priritia.Common.SharedLibrary.Tests
{
    /// <summary>
    /// Each detector caches its answer for 30 seconds, so each class's IsInstalled and GetVersion
    /// are called in one test only.
    /// </summary>
    public class DetectorTests
    {
        /// <summary>
        /// The version that every detection assertion here expects for a file made by
        /// VersionedFile.
        /// </summary>
        private const string Version = "4.3.2.1";

        [Fact]
        public void Chrome_FoundUnderAppPathsAndCached()
        {
            string exePath;
            using (var sandbox = new RegistrySandbox())
            {
                exePath = sandbox.VersionedFile("chrome.exe");
                // The App Paths key's default value, the one with the empty name, holds the exe
                // path.
                sandbox.Set(Registry.CurrentUser, @"Software\Microsoft\Windows\CurrentVersion\App Paths\chrome.exe", "", exePath);

                Assert.True(ChromeInfo.IsInstalled());
                Assert.Equal(Version, ChromeInfo.GetVersion());
                Assert.Equal(exePath, ChromeInfo.GetExePath());
            }

            // Once the sandbox is disposed, IsInstalled and GetVersion still give the answers from
            // inside the block. GetExePath reads afresh and is expected to return an empty string,
            // not null.
            Assert.True(ChromeInfo.IsInstalled());
            Assert.Equal(Version, ChromeInfo.GetVersion());
            Assert.Equal(string.Empty, ChromeInfo.GetExePath());
        }

        [Fact]
        public void MozillaPrograms_FoundUnderTheirOwnKeys()
        {
            using (var sandbox = new RegistrySandbox())
            {
                // FirefoxInfo and EudoraOseInfo are set up under LocalMachine and ThunderbirdInfo
                // under CurrentUser, so each is expected to be found in the hive it is given here.
                SetMozilla(sandbox, Registry.LocalMachine, "Mozilla Firefox", sandbox.VersionedFile("firefox.exe"));
                SetMozilla(sandbox, Registry.CurrentUser, "Mozilla Thunderbird", sandbox.VersionedFile("thunderbird.exe"));
                SetMozilla(sandbox, Registry.LocalMachine, "Eudora OSE", sandbox.VersionedFile("eudora-ose.exe"));

                Assert.True(FirefoxInfo.IsInstalled());
                Assert.Equal(Version, FirefoxInfo.GetVersion());
                Assert.True(ThunderbirdInfo.IsInstalled());
                Assert.Equal(Version, ThunderbirdInfo.GetVersion());
                Assert.True(EudoraOseInfo.IsInstalled());
                Assert.Equal(Version, EudoraOseInfo.GetVersion());
            }
        }

        [Fact]
        public void Eudora_ExeTakenFromTheQuotedCommandLine()
        {
            using (var sandbox = new RegistrySandbox())
            {
                sandbox.VersionedFile("eudora.exe");
                // The command line quotes the exe path and adds a switch after it. Only the quoted
                // part is expected to be taken as the exe.
                sandbox.Set(Registry.CurrentUser, @"SOFTWARE\Qualcomm\Eudora\CommandLine", "current", $"\"{sandbox.Folder}/Eudora.exe\" /nosplash");

                Assert.True(EudoraInfo.IsInstalled());
                Assert.Equal(Version, EudoraInfo.GetVersion());
            }
        }

        [Fact]
        public void LotusNotes_FileVersionElseTheVersionValue()
        {
            using (var sandbox = new RegistrySandbox())
            {
                sandbox.VersionedFile("notes.exe");
                // Path and Name together locate the exe, whose file version wins; the Version
                // value is the fallback the test name refers to.
                sandbox.Set(Registry.LocalMachine, @"SOFTWARE\Lotus\Notes", "Path", sandbox.Folder);
                sandbox.Set(Registry.LocalMachine, @"SOFTWARE\Lotus\Notes", "Name", "notes.exe");
                sandbox.Set(Registry.LocalMachine, @"SOFTWARE\Lotus\Notes", "Version", "9.0.1");

                Assert.True(LotusNotesInfo.IsInstalled());
                Assert.Equal(Version, LotusNotesInfo.GetVersion());

                // With Path removed the exe can no longer be located, so the next probe is
                // expected to fall back to the Version value.
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Lotus\Notes", true))
                {
                    key.DeleteValue("Path");
                }

                // The probe updates the version that GetVersion keeps for 30 seconds.
                Assert.True(LotusNotesInfo.Is64Installed());
                Assert.Equal("9.0.1", LotusNotesInfo.GetVersion());
            }
        }

        [Fact]
        public void WindowsLiveMail_NeedsTheExeInItsInstallRoot()
        {
            using (var sandbox = new RegistrySandbox())
            {
                sandbox.Set(Registry.CurrentUser, @"SOFTWARE\Microsoft\Windows Live Mail", "InstallRoot", sandbox.Folder);

                // InstallRoot alone is not enough: the folder must hold wlmail.exe before the
                // detector reports it installed.
                Assert.False(WindowsLiveMailInfo.Is64Installed());

                sandbox.VersionedFile("wlmail.exe");

                Assert.True(WindowsLiveMailInfo.IsInstalled());
                Assert.Equal(Version, WindowsLiveMailInfo.GetVersion());
            }
        }

        /// <summary>
        /// Mono's system folder is empty, so mshtml.dll is looked for in the current folder.
        /// </summary>
        [Fact]
        public void InternetExplorer_VersionOfMsHtml()
        {
            // The current folder is changed for the lookup and restored in finally, so later tests
            // in the same process see the original folder.
            var currentDirectory = Environment.CurrentDirectory;
            using (var sandbox = new RegistrySandbox())
            {
                Environment.CurrentDirectory = sandbox.Folder;
                try
                {
                    // Null before mshtml.dll exists, and the file's version once it does. So
                    // GetVersionText reads afresh on each call, and GetVersion parses the same
                    // text into a System.Version.
                    Assert.Null(InternetExplorerInfo.GetVersionText());

                    sandbox.VersionedFile("mshtml.dll");

                    Assert.Equal(Version, InternetExplorerInfo.GetVersionText());
                    Assert.Equal(new global::System.Version(4, 3, 2, 1), InternetExplorerInfo.GetVersion());
                }
                finally
                {
                    Environment.CurrentDirectory = currentDirectory;
                }
            }
        }

        /// <summary>
        /// Writes CurrentVersion under the program's key, then PathToExe under a subkey named by
        /// that same version string followed by Main. A detector must follow CurrentVersion to
        /// reach the exe.
        /// </summary>
        private static void SetMozilla(RegistrySandbox sandbox, RegistryKey root, string program, string exePath)
        {
            sandbox.Set(root, @"SOFTWARE\Mozilla\" + program, "CurrentVersion", "99.0 (x64 en-US)");
            sandbox.Set(root, $@"SOFTWARE\Mozilla\{program}\99.0 (x64 en-US)\Main", "PathToExe", exePath);
        }
    }
}
