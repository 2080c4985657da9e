using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Priritia.DesktopSearch.ShellContextMenu.Files;
using Priritia.DesktopSearch.ShellContextMenu.Folders;
using SharpShell.SharpContextMenu;
using Xunit;

// The menus share one static strip, and every test changes the same registry key.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Priritia.DesktopSearch.ShellContextMenu.Tests
{
    /// <summary>
    /// Does Explorer's part for the tests: records the desktop search stand-in beside the tests as
    /// InstallDir, makes a folder to select from, and puts the registry back afterwards.
    /// </summary>
    public sealed class ExplorerFixture : IDisposable
    {
        private const string InstallKeyPath = @"SOFTWARE\Priritia\Priritia Desktop Search";

        private readonly object m_savedInstallDir;
        private readonly object m_savedUiLanguage;

        public ExplorerFixture()
        {
            InstallDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            Docs = Path.Combine(Path.GetTempPath(), "priritia-shell-" + Guid.NewGuid().ToString("N"), "docs");
            Directory.CreateDirectory(In("a"));
            Directory.CreateDirectory(In("b"));
            foreach (var file in new[] { "x.txt", "y.pdf", "z.txt" })
            {
                File.WriteAllText(In(file), file);
            }

            using (var key = Registry.LocalMachine.CreateSubKey(InstallKeyPath))
            {
                m_savedInstallDir = key.GetValue("InstallDir");
                m_savedUiLanguage = key.GetValue("UILanguage");
            }

            SetSetting("InstallDir", InstallDir);
            SetSetting("UILanguage", null);
        }

        public string InstallDir { get; }

        public string Docs { get; }

        public string In(string name) => Path.Combine(Docs, name);

        /// <summary>
        /// Sets a value of the install key; null removes it.
        /// </summary>
        public void SetSetting(string name, object value)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(InstallKeyPath))
            {
                if (value == null)
                {
                    key.DeleteValue(name, false);
                }
                else
                {
                    key.SetValue(name, value);
                }
            }
        }

        /// <summary>
        /// The menu for a selection, from the extension Explorer creates for its first item.
        /// </summary>
        public ContextMenuStrip Select(params string[] paths)
        {
            SharpContextMenu extension = Directory.Exists(paths[0])
                ? new PriritiaFolderShellContextMenuExtension()
                : new PriritiaFileShellContextMenuExtension();
            extension.Initialize(null, paths);
            return extension.QueryContextMenu();
        }

        /// <summary>
        /// The menu for a click on a folder's background.
        /// </summary>
        public ContextMenuStrip Background(string folder)
        {
            var extension = new PriritiaFolderShellContextMenuExtension();
            extension.Initialize(folder, new string[0]);
            return extension.QueryContextMenu();
        }

        /// <summary>
        /// The submenu's entries, a separator as "----".
        /// </summary>
        public static string[] Entries(ContextMenuStrip menu)
        {
            return Submenu(menu).DropDownItems.Cast<ToolStripItem>()
                .Select(item => item is ToolStripSeparator ? "----" : item.Text).ToArray();
        }

        /// <summary>
        /// Clicks the entry with that text (the second one with it when occurrence is 2) and returns
        /// the command line that the desktop search stand-in received.
        /// </summary>
        public string Click(ContextMenuStrip menu, string text, int occurrence = 1)
        {
            var log = Path.Combine(InstallDir, "received-commands.log");
            File.Delete(log);
            Press(menu, text, occurrence);
            for (var wait = 0; wait < 300 && !File.Exists(log); wait++)
            {
                Thread.Sleep(100);
            }

            return File.ReadAllText(log).TrimEnd();
        }

        public static void Press(ContextMenuStrip menu, string text, int occurrence = 1)
        {
            Submenu(menu).DropDownItems.Cast<ToolStripItem>().Where(item => item.Text == text).ElementAt(occurrence - 1).PerformClick();
        }

        public void Dispose()
        {
            SetSetting("InstallDir", m_savedInstallDir);
            SetSetting("UILanguage", m_savedUiLanguage);
            Directory.Delete(Path.GetDirectoryName(Docs), true);
        }

        private static ToolStripMenuItem Submenu(ContextMenuStrip menu)
        {
            return (ToolStripMenuItem)Assert.Single(menu.Items.Cast<ToolStripItem>());
        }
    }
}
