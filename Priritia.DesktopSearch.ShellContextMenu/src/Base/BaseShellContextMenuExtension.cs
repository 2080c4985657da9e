/*
 * Builds the shell context menu for the current selection. It sorts the selected paths into files
 * or folders, asks a factory for the matching menu extensions, and shows one application entry
 * whose submenu holds the items of each extension that can show itself. The extension list is
 * built once per instance on first use, and both CanShowMenu and CreateMenu read it. CreateMenu
 * resets a single static ContextMenuStrip, shared by all instances and guarded by a lock, before
 * filling it. It also switches the culture before any resource text is read. Failures are logged
 * rather than thrown.
 */
using Priritia.DesktopSearch.ShellContextMenu.Base.MenuExtensions;
using Priritia.DesktopSearch.ShellContextMenu.Resources;
using Priritia.DesktopSearch.ShellContextMenu.System.Globalization;
using SharpShell.SharpContextMenu;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Priritia.DesktopSearch.ShellContextMenu.Base
{
    [ComVisible(false)]
    public abstract class BaseShellContextMenuExtension : SharpContextMenu
    {
        /// <summary>
        /// At or above this many selected paths, the file system is not probed and only the common
        /// menus are offered. For example, 16 paths give the common menus, while 15 are each
        /// checked with File.GetAttributes.
        /// </summary>
        private const int MaxPathSelectionCount = 16;
        private static readonly object ContextMenuStripLock = new object();

        private static ContextMenuStrip s_contextMenuStrip;

        private IList<IBaseMenuExtension> m_menuExtensions;

        /// <summary>
        /// Built on first read from SelectedItemPaths and RootPath, then cached for this instance,
        /// so a later change to the selection does not rebuild it. If generation fails, an empty
        /// list is cached and the menu stays hidden.
        /// </summary>
        internal IList<IBaseMenuExtension> MenuExtensions
        {
            get
            {
                if (m_menuExtensions != null)
                {
                    return m_menuExtensions;
                }

                // Automatic lazy initialize the MenuExtensions list for optimization purpose
                m_menuExtensions = GenerateMenuExtensions();
                return m_menuExtensions;
            }
        }

        /// <summary>
        /// Null unless a subclass overrides it. Extensions that act on the root item hide
        /// themselves when it is null.
        /// </summary>
        internal virtual IBaseSelectedItem RootPath { get; }

        /// <summary>
        /// False unless overridden. When true and the selection is classed as directories, the
        /// menus target RootPath instead of the selected paths.
        /// </summary>
        internal virtual bool CurrentSelectionIsFromBackground { get; }

        protected override bool CanShowMenu()
        {
            try
            {
                // Any stops at the first extension that can show. An exception while building or
                // querying the list is logged and hides the menu.
                return MenuExtensions.Any(menuExtension => menuExtension.CanShowMenu());
            }
            catch (Exception ex)
            {
                Logging.LogError("Error occur while processing CanShowMenu method.", ex);
            }

            return false;
        }

        protected override ContextMenuStrip CreateMenu()
        {
            // Runs before the try so that the shared strip is emptied of the previous menu's items
            // even if building the new one fails.
            ReinitializeContextMenuStrip();

            try
            {
                InitializeAppCulture();
                var desktopSearchMenu = new ToolStripMenuItem
                {
                    Text = Config.ApplicationName,
                    Image = UI.ShellIcon
                };

                // Create submenu
                for (var indexMenu = 0; indexMenu < MenuExtensions.Count; indexMenu++)
                {
                    // A separator follows a shown extension's items unless that extension is last
                    // in the list by index. For example, with four extensions all shown, three
                    // separators are added.
                    if (MenuExtensions[indexMenu].CanShowMenu())
                    {
                        desktopSearchMenu.DropDownItems.AddRange(MenuExtensions[indexMenu].CreateMenu());
                        if (indexMenu < MenuExtensions.Count - 1)
                        {
                            desktopSearchMenu.DropDownItems.Add(new ToolStripSeparator());
                        }
                    }
                }

                // Add Menu
                lock (ContextMenuStripLock)
                {
                    s_contextMenuStrip.Items.Add(desktopSearchMenu);
                }

                Logging.Log("Contextual menu created");
            }
            catch (Exception ex)
            {
                Logging.LogError("Error occur while processing CreateMenu method.", ex);
            }

            // The shared strip is returned even after an error, in which case it may hold no
            // items.
            lock (ContextMenuStripLock)
            {
                return s_contextMenuStrip;
            }
        }

        /// <summary>
        /// Keeps one static strip across instances. The first call creates it; later calls dispose
        /// its old items and clear the collection, so no entry from an earlier menu remains.
        /// </summary>
        private void ReinitializeContextMenuStrip()
        {
            try
            {
                if (s_contextMenuStrip != null)
                {
                    lock (ContextMenuStripLock)
                    {
                        // Clear items
                        for (int previousItemIndex = 0; previousItemIndex < s_contextMenuStrip.Items.Count; previousItemIndex++)
                        {
                            s_contextMenuStrip.Items[previousItemIndex].Dispose();
                        }
                        s_contextMenuStrip.Items.Clear();
                    }
                }
                else
                {
                    lock (ContextMenuStripLock)
                    {
                        // Create a new item
                        s_contextMenuStrip = new ContextMenuStrip();
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.LogError("Error occur while processing ReinitializeContextMenuStrip method.", ex);
            }
        }

        private IList<IBaseMenuExtension> GenerateMenuExtensions()
        {
            try
            {
                IList<IBaseMenuExtension> menuExtensions;

                // Default menu for multiple selection and specific menus for single selection
                if (SelectedItemPaths.Count() >= MaxPathSelectionCount)
                {
                    menuExtensions = new BaseMenuExtensionFactory().GetCommonExtensionMenus(RootPath);
                }
                else
                {
                    // Specific menus for a selection

                    var selectedItems = GenerateSelectedItems(out var menuExtensionType);

                    // On a background click in a folder view, RootPath is passed as the only
                    // selected item, so the folder menus act on the current folder.
                    if (CurrentSelectionIsFromBackground && menuExtensionType == MenuExtensionType.Directory)
                    {
                        // Special case to get the current folder selection path from the background. Allow to search directly in the current folder.
                        menuExtensions = new BaseMenuExtensionFactory().GetExtensionMenus(RootPath, new List<IBaseSelectedItem> { RootPath }, menuExtensionType);
                    }
                    else
                    {
                        // Mixed, unreadable or empty selections give type None or an empty list,
                        // and fall back to the common menus built only on RootPath.
                        menuExtensions = selectedItems.Any() && menuExtensionType != MenuExtensionType.None
                            ? new BaseMenuExtensionFactory().GetExtensionMenus(RootPath, selectedItems, menuExtensionType)
                            : new BaseMenuExtensionFactory().GetCommonExtensionMenus(RootPath);
                    }
                }

                Logging.Log("Shell Extension menus generated.");
                return menuExtensions;
            }
            catch (Exception ex)
            {
                Logging.LogError("Error occur while generating menu extensions.", ex);
            }

            return new List<IBaseMenuExtension>();
        }

        /// <summary>
        /// Classifies each path as a file or a directory and returns the type they share. As soon
        /// as both kinds have been seen, it returns None with an empty list. For example, with
        /// folder, folder, file, both flags are set after the file and None is returned.
        /// </summary>
        private IList<IBaseSelectedItem> GenerateSelectedItems(out MenuExtensionType menuExtensionType)
        {
            var selectedItems = new List<IBaseSelectedItem>();

            // Specific menu for a file or a folder selection
            var hasAnyFile = false;
            var hasAnyDirectory = false;

            foreach (var path in SelectedItemPaths)
            {
                try
                {
                    var fileAttributes = File.GetAttributes(path);

                    if (fileAttributes.HasFlag(FileAttributes.Directory))
                    {
                        // Directory
                        hasAnyDirectory = true;
                        selectedItems.Add(new BaseSelectedItem(MenuExtensionType.Directory, path));
                    }
                    else
                    {
                        // File
                        hasAnyFile = true;
                        selectedItems.Add(new BaseSelectedItem(MenuExtensionType.File, path));
                    }
                }
                catch (FileNotFoundException)
                {
                    // File
                    hasAnyFile = true;
                    // A path that no longer exists is still classified: FileNotFoundException
                    // counts it as a file, and DirectoryNotFoundException below counts it as a
                    // directory.
                    selectedItems.Add(new BaseSelectedItem(MenuExtensionType.File, path));
                }
                catch (DirectoryNotFoundException)
                {
                    // Directory
                    hasAnyDirectory = true;
                    selectedItems.Add(new BaseSelectedItem(MenuExtensionType.Directory, path));
                }
                catch (Exception)
                {
                    // Ignore any problem
                    hasAnyFile = true;
                    hasAnyDirectory = true;
                }

                // Checked after every path so that a mixed selection stops early. A single
                // unreadable path also ends here, because the generic catch sets both flags
                // without adding the path.
                if (hasAnyFile && hasAnyDirectory)
                {
                    menuExtensionType = MenuExtensionType.None;
                    selectedItems.Clear();
                    return selectedItems;
                }
            }

            // Reached only when at most one kind was seen. All files give File; all directories,
            // or no paths at all, give Directory with whatever list was built.
            menuExtensionType = hasAnyFile ? MenuExtensionType.File : MenuExtensionType.Directory;
            return selectedItems;
        }

        private void InitializeAppCulture()
        {
            FindUiLanguageCulture().ChangeCurrentCulture();
        }

        private CultureInfo FindUiLanguageCulture()
        {
            try
            {
                // Uses the configured UI language if one is set, otherwise the OS UI two-letter
                // code. An invalid name makes the constructor throw, which is logged and falls
                // back to CurrentUICulture.
                return new CultureInfo(ResourcesHelper.CdsUiLanguage() ?? CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            }
            catch (Exception ex)
            {
                Logging.LogError("Error occur while loading CDS culture. Uses default Windows culture.", ex);
            }

            return CultureInfo.CurrentUICulture;
        }
    }
}
