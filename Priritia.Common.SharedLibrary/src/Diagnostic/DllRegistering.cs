using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Priritia.Common.SharedLibrary.Diagnostic
{
    public class DllRegistering
    {
        /// <summary>
        /// Resolved from the system directory rather than PATH.
        /// </summary>
        private static readonly string Regsvr32 = Path.Combine(Environment.SystemDirectory, "regsvr32.exe");
        /// <summary>
        /// Poll interval in milliseconds. 120000 / 1000 gives at most 120 polls.
        /// </summary>
        private const int WaitTime = 1000;
        /// <summary>
        /// Two minutes, to leave time for a user to answer an elevation prompt.
        /// </summary>
        private const int UacTimeout = 120000;

        /// <summary>
        /// Gets a value indicating whether a "regsvr32.exe" file exists.
        /// </summary>
        /// <value>True if the file regsvr32.exe exists; otherwise, false.</value>
        public static bool Regsvr32FileExists => File.Exists(Regsvr32);

        /// <summary>
        /// Registers the specified library.
        /// </summary>
        /// <param name="installLocation">Representing the install path.</param>
        /// <param name="dllName">Representing the dll name.</param>
        /// <returns>Returns the "regsvr32.exe" <see cref="Process"/> exit code.</returns>
        public static int RegisterDll(string installLocation, string dllName)
        {
            // The name is quoted so that a relative name with spaces resolves against
            // installLocation, the working directory, as one argument.
            return ExecuteProcess(installLocation, Regsvr32, " /s " + QuoteArgument(dllName), UacTimeout);
        }

        /// <summary>
        /// Unregisters the specified library.
        /// </summary>
        /// <param name="installLocation">Representing the install path.</param>
        /// <param name="dllName">Representing the dll name.</param>
        /// <returns>Returns the "regsvr32.exe" <see cref="Process"/> exit code.</returns>
        public static int UnregisterDll(string installLocation, string dllName)
        {
            // /u unregisters. /s suppresses regsvr32's message boxes, so the result is seen only
            // through the exit code.
            return ExecuteProcess(installLocation, Regsvr32, " /s /u " + QuoteArgument(dllName), UacTimeout);
        }

        /// <summary>
        /// Executes a regsvr32 <see cref="Process"/> to register or unregister library (.dll or .ocx).
        /// </summary>
        /// <param name="workingDirectory">The location of dll (.dll or .ocx).</param>
        /// <param name="processName">Name of process (regsvr32.exe).</param>
        /// <param name="arguments">"/u /s" for Unregister or "/s" for Register.</param>
        /// <param name="timeOutLimit">Limits the process to a timeout of 2 minutes or 120 000 ms .</param>
        /// <returns>Returns the "regsvr32.exe" <see cref="Process"/> exit code.</returns>
        public static int ExecuteProcess(string workingDirectory, string processName, string arguments, int timeOutLimit)
        {
            // Run the .exe hidden.
            using (var proc = Process.Start(new ProcessStartInfo(processName)
            {
                Arguments = arguments,
                RedirectStandardOutput = false,
                WindowStyle = ProcessWindowStyle.Hidden,
                CreateNoWindow = true,
                UseShellExecute = true,
                WorkingDirectory = workingDirectory
            }))
            {
                // Wait for the potential elevation prompt shown.
                WaitProcessExit(proc, timeOutLimit);
                // -1 is returned when Process.Start gave no process object or the process is still
                // running after the wait.
                return proc != null && proc.HasExited ? proc.ExitCode : -1;
            }
        }

        /// <summary>
        /// Waits for the process to exit.
        /// </summary>
        public static void WaitProcessExit(Process process, int timeout)
        {
            var timeElapsed = 0;
            // Elapsed time counts sleeps, not wall-clock time, so the wait can run slightly past
            // the timeout.
            while (!process.HasExited && timeElapsed < timeout)
            {
                timeElapsed += WaitTime;
                Thread.Sleep(WaitTime);
            }
        }

        /// <summary>
        /// Wraps a file name in quotes so it is passed as a single argument.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            // Null or empty is passed through unquoted, leaving regsvr32 with no file argument.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            // Embedded quotes are removed rather than escaped, so my"lib.dll becomes "mylib.dll".
            return "\"" + value.Replace("\"", string.Empty) + "\"";
        }
    }
}
