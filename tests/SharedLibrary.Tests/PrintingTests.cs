/*
 * Checks RegistryManager.IsPrintableWithWindowsShell, which answers from registry file
 * associations whether an extension has a print verb. Each test registers invented extensions in a
 * RegistrySandbox, some reaching a shell\print\command key and some only shell\open. It expects
 * true only where a print verb is reached.
 */
using Microsoft.Win32;
using Priritia.Common.SharedLibrary.System.Registry;
using Xunit;

namespace Priritia.Common.SharedLibrary.Tests
{
    public class PrintingTests
    {
        /// <summary>
        /// The per-user FileExts key; under an extension's subkey, the Application value names the
        /// program the user chose.
        /// </summary>
        private const string FileExts = @"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\";

        [Fact]
        public void ClassesRootAssociationWithAPrintVerbIsPrintable()
        {
            using (var sandbox = new RegistrySandbox())
            {
                // The extension's default value names a ProgID, and the print command is looked
                // for under that ProgID's shell key. .prtestview's ProgID has only open, and
                // .prtestnone is not registered at all.
                sandbox.Set(Registry.ClassesRoot, ".prtest", "", "prtest.document");
                sandbox.Set(Registry.ClassesRoot, @"prtest.document\shell\print\command", "", "viewer.exe /p \"%1\"");
                sandbox.Set(Registry.ClassesRoot, ".prtestview", "", "prtest.viewonly");
                sandbox.CreateKey(Registry.ClassesRoot, @"prtest.viewonly\shell\open\command");

                Assert.True(RegistryManager.IsPrintableWithWindowsShell(".prtest"));
                // Without the leading dot the answer is the same. An empty string gives false
                // rather than an exception.
                Assert.True(RegistryManager.IsPrintableWithWindowsShell("prtest"));
                Assert.False(RegistryManager.IsPrintableWithWindowsShell(".prtestview"));
                Assert.False(RegistryManager.IsPrintableWithWindowsShell(".prtestnone"));
                Assert.False(RegistryManager.IsPrintableWithWindowsShell(""));
            }
        }

        /// <summary>
        /// Mono's platform is not Win32NT, so the check before Vista applies: the user's chosen
        /// application, under Applications in the classes root.
        /// </summary>
        [Fact]
        public void UserChoiceComesBeforeTheClassesRoot()
        {
            using (var sandbox = new RegistrySandbox())
            {
                sandbox.Set(Registry.ClassesRoot, ".prtest", "", "prtest.document");
                sandbox.Set(Registry.ClassesRoot, @"prtest.document\shell\print\command", "", "viewer.exe /p \"%1\"");
                sandbox.Set(Registry.CurrentUser, FileExts + ".prtest", "Application", "prtestview.exe");
                sandbox.CreateKey(Registry.ClassesRoot, @"Applications\prtestview.exe\shell\open\command");
                sandbox.Set(Registry.CurrentUser, FileExts + ".prtestother", "Application", "prtestprint.exe");
                sandbox.Set(Registry.ClassesRoot, @"Applications\prtestprint.exe\shell\print\command", "", "prtestprint.exe /p \"%1\"");

                // .prtest's ProgID has a print verb, but the chosen application has only open, so
                // the answer is false and the chosen program decides. .prtestother has no ProgID
                // and is printable through its chosen program's print verb.
                Assert.False(RegistryManager.IsPrintableWithWindowsShell(".prtest"));
                Assert.True(RegistryManager.IsPrintableWithWindowsShell(".prtestother"));
            }
        }
    }
}
