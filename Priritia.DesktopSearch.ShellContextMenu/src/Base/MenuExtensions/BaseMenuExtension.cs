/*
 * Base for the menu extensions. Subclasses supply the selected items, how they map to path
 * strings, and the menu items; the shared helpers join those paths and launch the desktop search
 * executable with a command switch.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Priritia.DesktopSearch.ShellContextMenu.Base.MenuExtensions
{
    [ComVisible(false)]
    public abstract class BaseMenuExtension : IBaseMenuExtension
    {
        internal abstract IEnumerable<string> TransformSelectedItemPaths { get; }

        internal abstract bool IsMultiSelection { get; }

        public abstract IList<IBaseSelectedItem> SelectedItemPaths { get; }

        public abstract bool CanShowMenu();

        public abstract ToolStripItem[] CreateMenu();

        /// <summary>
        /// Joins the transformed paths with a pipe. For example, C:\A and C:\B become C:\A|C:\B.
        /// </summary>
        internal string AggregatedSelectedItemPaths => string.Join("|", TransformSelectedItemPaths);

        internal void PostCommandToCdsProcess(string command, string argument)
        {
            try
            {
                var cdsPath = Path.Combine(Resources.ResourcesHelper.CdsInstallationDirectory(), "Priritia.DesktopSearch.exe");

                // Builds a single argument of the form command="argument", for example
                // /searchfolder="C:\A|C:\B".
                var startInfo = new ProcessStartInfo(cdsPath, $"{command}=\"{argument}\"");

                // The process is started and its handle is released at once; nothing waits for it
                // to finish.
                Process.Start(startInfo)?.Dispose();
                Logging.Log($"Command post: {startInfo.FileName} {startInfo.Arguments}");
            }
            catch (Exception ex)
            {
                Logging.LogError($"Unable to process Shell command: \"{command}\", with arguments: \"{argument}\"", ex);
            }
        }
    }
}
