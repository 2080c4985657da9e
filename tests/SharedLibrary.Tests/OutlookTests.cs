/*
 * Checks which Outlook installation OutlookInfo picks from Office registry keys that a
 * RegistrySandbox sets up. Each test writes its keys, then OutlookProbe.RunInNewDomain creates a
 * fresh application domain. There it builds an OutlookInfo, copies every answer into a Findings
 * object and unloads the domain. The probe is reached through a proxy, while Findings crosses back
 * by value, so the assertions run in the test's own domain on plain data.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using Priritia.Common.SharedLibrary.SystemInfo;
using Xunit;

namespace Priritia.Common.SharedLibrary.Tests
{
    /// <summary>
    /// OutlookInfo searches once per process, so each case runs it in an application domain of its
    /// own.
    /// </summary>
    public class OutlookTests
    {
        /// <summary>
        /// Prefix of the per-version Office keys; a version such as "16.0" and the part below it
        /// are appended.
        /// </summary>
        private const string Office = @"SOFTWARE\Microsoft\Office\";

        [Fact]
        public void Outlook2016_InstalledConfiguredWithAProfile()
        {
            using (var sandbox = new RegistrySandbox())
            {
                // An install path and a build under LocalMachine, plus, under CurrentUser,
                // FirstRunDialog "False" and a DefaultProfile naming an existing Profiles subkey.
                // Together they let 16.0 be chosen with profile "Work".
                sandbox.Set(Registry.LocalMachine, Office + @"16.0\Outlook\InstallRoot", "Path", sandbox.Folder);
                sandbox.Set(Registry.LocalMachine, Office + @"16.0\Common\ProductVersion", "LastProduct", "16.0.4266.1001");
                sandbox.Set(Registry.CurrentUser, Office + @"16.0\Outlook", "FirstRunDialog", "False");
                sandbox.Set(Registry.CurrentUser, Office + @"16.0\Outlook\Profiles", "DefaultProfile", "Work");
                sandbox.CreateKey(Registry.CurrentUser, Office + @"16.0\Outlook\Profiles\Work").Dispose();
                // PickLogonProfile "1" is what HasPromptForProfileSelectionFlag is expected to
                // report as true. The next test leaves it out and expects false.
                sandbox.Set(Registry.CurrentUser, @"SOFTWARE\Microsoft\Exchange\Client\Options", "PickLogonProfile", "1");
                sandbox.Set(Registry.LocalMachine, @"SOFTWARE\Microsoft\VSTO Runtime Setup\v4R", "Version", "10.0.60724");

                var outlook = OutlookProbe.RunInNewDomain();

                // Key 16.0 maps to Version2016: PrintableVersion keeps the key's number, and
                // GetProductVersionString gives the year.
                Assert.Equal(OutlookInfo.Version.Version2016, outlook.Version);
                Assert.Equal("16.0", outlook.PrintableVersion);
                Assert.Equal("2016", outlook.ProductVersion);
                Assert.Equal("16.0.4266.1001", outlook.BuildNumber);
                Assert.Equal("Work", outlook.DefaultProfile);
                Assert.Equal(sandbox.Folder, outlook.Directory);
                Assert.True(outlook.Is64Bits);
                Assert.True(outlook.PromptsForProfile);
                Assert.True(outlook.HasVstoRuntime);
            }
        }

        [Fact]
        public void NewerOutlooksNotConfiguredOrWithoutProfileArePassedOver()
        {
            using (var sandbox = new RegistrySandbox())
            {
                // All three versions have an install path, so the choice among them rests on the
                // CurrentUser keys below. 16.0 has FirstRunDialog "True", 15.0 has an Outlook key
                // with no FirstRunDialog, and 14.0 has lower-case "false".
                foreach (var version in new[] { "16.0", "15.0", "14.0" })
                {
                    sandbox.Set(Registry.LocalMachine, Office + version + @"\Outlook\InstallRoot", "Path", sandbox.Folder);
                }

                sandbox.Set(Registry.CurrentUser, Office + @"16.0\Outlook", "FirstRunDialog", "True");
                sandbox.CreateKey(Registry.CurrentUser, Office + @"15.0\Outlook").Dispose();
                sandbox.Set(Registry.CurrentUser, Office + @"14.0\Outlook", "FirstRunDialog", "false");
                // Outlook 2010 and older fall back to the profiles of the Windows Messaging Subsystem.
                sandbox.Set(Registry.CurrentUser, @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Windows Messaging Subsystem\Profiles", "DefaultProfile", "Old");
                sandbox.CreateKey(Registry.CurrentUser, @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Windows Messaging Subsystem\Profiles\Old").Dispose();

                var outlook = OutlookProbe.RunInNewDomain();

                // The test expects 14.0 to be chosen as Version2010, with its lower-case "false"
                // accepted. It takes its profile from the fallback location and, with
                // PickLogonProfile absent, does not prompt.
                Assert.Equal(OutlookInfo.Version.Version2010, outlook.Version);
                Assert.Equal("2010", outlook.ProductVersion);
                Assert.Equal("Old", outlook.DefaultProfile);
                Assert.False(outlook.PromptsForProfile);
                // The messages are expected to record why newer versions were passed over: one for
                // a FirstRunDialog other than False and one for a configured version without a
                // profile.
                Assert.Contains(outlook.Messages, m => m.Contains("is not configured (FirstRunDialog != False)"));
                Assert.Contains(outlook.Messages, m => m.Contains("is installed and configured but has no profile!"));
            }
        }

        /// <summary>
        /// What OutlookInfo answers, read in another application domain.
        /// </summary>
        public class OutlookProbe : MarshalByRefObject
        {
            /// <summary>
            /// The new domain gets the same ApplicationBase so the test assembly and its references
            /// load there. It is unloaded in finally even when Run throws, which drops whatever
            /// OutlookInfo kept in it.
            /// </summary>
            public static Findings RunInNewDomain()
            {
                var domain = AppDomain.CreateDomain("Outlook", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
                try
                {
                    // Because OutlookProbe derives from MarshalByRefObject,
                    // CreateInstanceAndUnwrap builds it inside the new domain and hands back a
                    // proxy, so Run executes there.
                    return ((OutlookProbe)domain.CreateInstanceAndUnwrap(typeof(OutlookProbe).Assembly.FullName, typeof(OutlookProbe).FullName)).Run();
                }
                finally
                {
                    AppDomain.Unload(domain);
                }
            }

            /// <summary>
            /// GetOutlookVersion runs first and ReadMessages right after it. The messages are
            /// turned into plain strings, so Findings carries only strings, booleans and the enum.
            /// </summary>
            public Findings Run()
            {
                var outlook = new OutlookInfo();
                var findings = new Findings { Version = outlook.GetOutlookVersion() };
                findings.Messages = OutlookInfo.ReadMessages().Select(m => m.Message).ToArray();
                findings.PrintableVersion = outlook.PrintableVersion;
                // The out arguments write straight into Findings' fields. That works only because
                // they are fields, since a property can't be passed as out.
                outlook.GetProductVersionString(out findings.ProductVersion);
                outlook.GetProductBuildNumber(out findings.BuildNumber);
                findings.DefaultProfile = outlook.GetDefaultProfileName();
                findings.Directory = outlook.OutlookDirectory;
                findings.Is64Bits = outlook.Is64Bits;
                findings.PromptsForProfile = outlook.HasPromptForProfileSelectionFlag;
                findings.HasVstoRuntime = outlook.IsVstoRuntimeInstalled();
                return findings;
            }
        }

        /// <summary>
        /// Serializable so the result is copied into the caller's domain before this one is
        /// unloaded.
        /// </summary>
        [Serializable]
        public class Findings
        {
            public OutlookInfo.Version Version;
            public string[] Messages;
            public string PrintableVersion;
            public string ProductVersion;
            public string BuildNumber;
            public string DefaultProfile;
            public string Directory;
            public bool Is64Bits;
            public bool PromptsForProfile;
            public bool HasVstoRuntime;
        }
    }
}
