/*
 * Chooses which menu extensions appear for a given selection type. Files get six extensions,
 * directories get four, and any other type gets the four common ones. The common ones receive only
 * the root item and no selection, so they act on the root's path. List order sets the order of the
 * submenu items and the separators placed between them.
 */
using Priritia.DesktopSearch.ShellContextMenu.Common.MenuExtensions;
using Priritia.DesktopSearch.ShellContextMenu.Files.MenuExtensions;
using Priritia.DesktopSearch.ShellContextMenu.Folders.MenuExtensions;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Priritia.DesktopSearch.ShellContextMenu.Base.MenuExtensions
{
    [ComVisible(false)]
    internal class BaseMenuExtensionFactory
    {
        internal IList<IBaseMenuExtension> GetCommonExtensionMenus(IBaseSelectedItem rootPath)
        {
            return CreateCommonExtensionMenus(rootPath);
        }

        internal IList<IBaseMenuExtension> GetExtensionMenus(IBaseSelectedItem rootPath, IList<IBaseSelectedItem> selectedItemPaths, MenuExtensionType menuExtensionType)
        {
            switch (menuExtensionType)
            {
                case MenuExtensionType.File:
                    {
                        return CreateFileExtensionMenus(rootPath, selectedItemPaths);
                    }
                case MenuExtensionType.Directory:
                    {
                        return CreateDirectoryExtensionMenus(rootPath, selectedItemPaths);
                    }
                // None, or any other value, falls back to the common menus, so a selection that is
                // neither files nor directories still gets a menu.
                default:
                    {
                        return CreateCommonExtensionMenus(rootPath);
                    }
            }
        }

        /// <summary>
        /// Mixes per-file actions on the selection with folder actions on the root item. The
        /// parent-folder entries hide themselves when the root item is null.
        /// </summary>
        private IList<IBaseMenuExtension> CreateFileExtensionMenus(IBaseSelectedItem rootItem, IList<IBaseSelectedItem> selectedItemPaths)
        {
            return new List<IBaseMenuExtension>
            {
                new SearchInFolderMenuExtension(rootItem, selectedItemPaths),
                new AddFileExtensionMenuExtension(selectedItemPaths),
                new RemoveFileExtensionMenuExtension(selectedItemPaths),
                new AddParentFolderMenuExtension(rootItem),
                new PrioritizeFolderIndexingMenuExtension(rootItem, selectedItemPaths),
                new RemoveParentFolderMenuExtension(rootItem)
            };
        }

        /// <summary>
        /// All four entries receive the selected folders. The search and prioritize entries also
        /// take the root item, which they use when more than one folder is selected.
        /// </summary>
        private IList<IBaseMenuExtension> CreateDirectoryExtensionMenus(IBaseSelectedItem rootItem, IList<IBaseSelectedItem> selectedItemPaths)
        {
            return new List<IBaseMenuExtension>
            {
                new SearchInFolderMenuExtension(rootItem, selectedItemPaths),
                new AddFolderMenuExtension(selectedItemPaths),
                new PrioritizeFolderIndexingMenuExtension(rootItem, selectedItemPaths),
                new RemoveFolderMenuExtension(selectedItemPaths)
            };
        }

        /// <summary>
        /// Used for large, mixed or empty selections. Each entry gets an empty selection, so it
        /// falls back to the root item and hides itself if that item is null.
        /// </summary>
        private IList<IBaseMenuExtension> CreateCommonExtensionMenus(IBaseSelectedItem rootItem)
        {
            return new List<IBaseMenuExtension>
            {
                new SearchInFolderMenuExtension(rootItem),
                new AddParentFolderMenuExtension(rootItem),
                new PrioritizeFolderIndexingMenuExtension(rootItem),
                new RemoveParentFolderMenuExtension(rootItem)
            };
        }
    }
}
