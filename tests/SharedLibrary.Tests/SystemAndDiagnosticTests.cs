/*
 * Checks several shared-library helpers against fixed inputs: Windows version tests, file version
 * formatting read from this test assembly, running regsvr32 and other processes through
 * DllRegistering, caller-name lookup, the logging queue and the license importer. The file version
 * checks read this assembly's own file, so they depend on its file version being 4.3.2.1. The
 * regsvr32 test uses RegistrySandbox only for its temporary folder, which Dispose deletes. It also
 * edits the process-wide PATH, so it restores PATH in a finally block.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using Priritia.Common.SharedLibrary.Diagnostic;
using Priritia.Common.SharedLibrary.Licensing;
using Priritia.Common.SharedLibrary.Logging;
using Priritia.Common.SharedLibrary.System;
using Priritia.Common.SharedLibrary.System.Diagnostics;
using Xunit;

namespace Priritia.Common.SharedLibrary.Tests
{
    public class SystemAndDiagnosticTests
    {
        /// <summary>
        /// Mono on Linux reports a platform other than Win32NT, which no Windows version matches.
        /// </summary>
        [Fact]
        public void WindowsVersionChecks_FalseOffWindows()
        {
            // Expects false even against the running system's own version, and the next line
            // against 0.0, which any real version is newer than.
            Assert.False(SystemInfos.IsSystemEqualsTo(Environment.OSVersion.Version));
            Assert.False(SystemInfos.IsSystemNewerThan(new global::System.Version(0, 0)));
            Assert.False(SystemInfos.IsSystemEqualsOrNewerThan(SystemInfos.WindowsVersion.WindowsXp));
        }

        [Fact]
        public void FileVersionInfoExtension_TextNumberFormatAndVersion()
        {
            var fileVersion = FileVersionInfo.GetVersionInfo(typeof(SystemAndDiagnosticTests).Assembly.Location);

            Assert.Equal("4.3.2.1", fileVersion.FileVersionText());
            // The widths 2, 2, 5 and 5 set the digit count of each part: 4, 03, 00002 and 00001
            // run together give 4030000200001. The major part shows no leading zero because it
            // leads the number.
            Assert.Equal(4030000200001UL, fileVersion.FileVersionLong(2, 2, 5, 5));
            Assert.Equal("4-3 (2/1)", fileVersion.FileVersionFormatText("{0}-{1} ({2}/{3})"));
            Assert.Equal(new global::System.Version(4, 3, 2, 1), fileVersion.FileVersion());
        }

        [Fact]
        public void DllRegistering_ExitCodeOfRegsvr32()
        {
            var path = Environment.GetEnvironmentVariable("PATH");
            using (var sandbox = new RegistrySandbox())
            {
                File.WriteAllText(Path.Combine(sandbox.Folder, "my lib.dll"), "");
                // With this folder first on PATH, a program named regsvr32 there is found ahead of
                // one in any other folder on PATH.
                Environment.SetEnvironmentVariable("PATH", Regsvr32Folder() + Path.PathSeparator + path);
                try
                {
                    Assert.Equal(0, DllRegistering.RegisterDll(sandbox.Folder, "my lib.dll"));
                    Assert.Equal(0, DllRegistering.UnregisterDll(sandbox.Folder, "my lib.dll"));
                    // A name with no file in the folder gives a non-zero exit code, unlike the
                    // empty file written above.
                    Assert.Equal(3, DllRegistering.RegisterDll(sandbox.Folder, "missing.dll"));
                    // Still running when the wait ends.
                    Assert.Equal(-1, DllRegistering.ExecuteProcess(sandbox.Folder, "sleep", "3", 0));
                }
                finally
                {
                    Environment.SetEnvironmentVariable("PATH", path);
                }
            }
        }

        [Fact]
        public void GetCallerName_TheMethodThatCalledIntoTheBoundaryClass()
        {
            // CallerOfTheBoundary calls Boundary, which asks for its own caller. The expected name
            // is therefore that of the method one frame above Boundary, written as class and
            // method.
            Assert.Equal("SystemAndDiagnosticTests.CallerOfTheBoundary", CallerOfTheBoundary());
            // Called straight from the test, no frame of Boundary is on the stack, so the lookup
            // falls back to the marker text.
            Assert.Equal("_Unknown_", Diagnostic.Diagnostic.GetCallerName(typeof(Boundary)));
        }

        [Fact]
        public void SharedLogging_ReadMessagesDrainsTheQueue()
        {
            var logging = new SharedLogging();
            var error = new InvalidOperationException();
            logging.EnqueueMessage(SharedLogging.Level.Warn, "first");
            logging.EnqueueMessage(SharedLogging.Level.Error, "second", error);

            var messages = logging.ReadMessages();

            Assert.Equal(new[] { "first", "second" }, new[] { messages[0].Message, messages[1].Message });
            Assert.Equal(SharedLogging.Level.Error, messages[1].LogLevel);
            Assert.Same(error, messages[1].Exception);
            // ReadMessages returned both messages in the order they were enqueued and emptied the
            // queue, so a second read finds nothing.
            Assert.Empty(logging.ReadMessages());
            logging.EnqueueMessage(SharedLogging.Level.Info, "cleared");
            // Clear discards messages not yet read.
            logging.Clear();
            Assert.Empty(logging.ReadMessages());
        }

        [Fact]
        public void EmbeddedLicenseImporter_AlwaysAnswersNo()
        {
            ISharedEmbeddedXmlLicenseImporter importer = new SharedEmbeddedXmlLicenseImporter();

            Assert.False(importer.IsEmbeddedLicenseKey("any key"));
            Assert.False(importer.UseEmbeddedLicense);
        }

        /// <summary>
        /// NoInlining keeps this method and Boundary.NameOfCaller as separate stack frames. If
        /// either were inlined, the frame the lookup reaches would not be this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string CallerOfTheBoundary()
        {
            return Boundary.NameOfCaller();
        }

        /// <summary>
        /// The folder of the regsvr32 stand-in, found from the tests' folder up.
        /// </summary>
        private static string Regsvr32Folder()
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            // Climbs from the test output folder until one holds the solution file, so the path
            // does not depend on where the repository lies.
            while (!File.Exists(Path.Combine(folder, "Priritia.sln")))
            {
                // TrimEnd drops a trailing separator. Without it, GetDirectoryName would return
                // the same folder instead of its parent, and the loop would not climb.
                folder = Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar));
            }

            return Path.Combine(folder, "stubs", "regsvr32");
        }

        private static class Boundary
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static string NameOfCaller()
            {
                return Diagnostic.Diagnostic.GetCallerName(typeof(Boundary));
            }
        }
    }
}
