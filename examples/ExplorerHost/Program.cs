// Does Windows Explorer's part for the shell extension, and no more: creates the extension for the
// selection, hands the selection over, prints the menu it gives and clicks an entry.
//   ExplorerHost.exe PATH... [--click ENTRY]
//   ExplorerHost.exe --background FOLDER [--click ENTRY]
// ENTRY is an entry's text, or its number as printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Priritia.DesktopSearch.ShellContextMenu.Files;
using Priritia.DesktopSearch.ShellContextMenu.Folders;
using SharpShell.SharpContextMenu;

namespace ExplorerHost
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string click = null;
            var background = false;
            var paths = new List<string>();
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--click" && i + 1 < args.Length)
                {
                    click = args[++i];
                }
                else if (args[i] == "--background")
                {
                    background = true;
                }
                else
                {
                    paths.Add(args[i]);
                }
            }

            if (paths.Count == 0)
            {
                Console.Error.WriteLine("Usage: ExplorerHost.exe PATH... | --background FOLDER [--click ENTRY]");
                return 2;
            }

            SharpContextMenu extension = background || Directory.Exists(paths[0])
                ? new PriritiaFolderShellContextMenuExtension()
                : new PriritiaFileShellContextMenuExtension();
            // A background click hands over the folder shown and no selection.
            extension.Initialize(background ? paths[0] : null, background ? new List<string>() : paths);

            var menu = extension.QueryContextMenu();
            if (menu == null)
            {
                Console.WriteLine("No menu is shown.");
                return 0;
            }

            var entries = new List<ToolStripItem>();
            foreach (ToolStripMenuItem submenu in menu.Items)
            {
                Console.WriteLine(submenu.Text);
                foreach (ToolStripItem item in submenu.DropDownItems)
                {
                    if (item is ToolStripSeparator)
                    {
                        Console.WriteLine("  ----");
                        continue;
                    }

                    entries.Add(item);
                    Console.WriteLine($"  [{entries.Count}] {item.Text}");
                }
            }

            if (click == null)
            {
                return 0;
            }

            var entry = entries.FirstOrDefault(e => e.Text == click)
                        ?? (int.TryParse(click, out var number) && number >= 1 && number <= entries.Count ? entries[number - 1] : null);
            if (entry == null)
            {
                Console.Error.WriteLine($"No entry \"{click}\" in the menu.");
                return 1;
            }

            Console.WriteLine("Clicked: " + entry.Text);
            entry.PerformClick();
            return 0;
        }
    }
}
