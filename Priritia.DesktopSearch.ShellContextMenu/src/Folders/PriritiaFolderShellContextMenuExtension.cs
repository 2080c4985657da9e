/*
 * Registers the context-menu extension for folders, folder backgrounds and drives. It works out
 * which directory the menu acts on and whether the click came from empty folder space.
 */
using Priritia.DesktopSearch.ShellContextMenu.Base;
using Priritia.DesktopSearch.ShellContextMenu.Base.MenuExtensions;
using Priritia.DesktopSearch.ShellContextMenu.System.IO;
using SharpShell.Attributes;
using System.Linq;
using System.Runtime.InteropServices;

namespace Priritia.DesktopSearch.ShellContextMenu.Folders {
    [ComVisible(true)]
    [COMServerAssociation(AssociationType.Directory)]
    [COMServerAssociation(AssociationType.DirectoryBackground)]
    [COMServerAssociation(AssociationType.Drive)]
    public class PriritiaFolderShellContextMenuExtension : BaseShellContextMenuExtension {
        #region Properties

        /// <summary>
        /// With one selected folder, that folder is the root. With several, such as C:\a and C:\b,
        /// the parent of the first one is used, which gives C:\. If nothing is selected, or the
        /// parent comes back empty, FolderPath is used instead.
        /// </summary>
        internal override IBaseSelectedItem RootPath {
            get {
                string rootPath = null;
                if (SelectedItemPaths != null) {
                    rootPath = SelectedItemPaths.FirstOrDefault();
                    if (!string.IsNullOrEmpty(rootPath) && SelectedItemPaths.Count() > 1) {
                        rootPath = rootPath.SafeGetDirectoryName();
                    }
                }

                if (string.IsNullOrEmpty(rootPath)) {
                    rootPath = FolderPath;
                }

                // A path that is still blank or only whitespace yields no root item at all.
                if (string.IsNullOrWhiteSpace(rootPath)) {
                    return null;
                }
                return new BaseSelectedItem(MenuExtensionType.Directory, rootPath);
            }
        }

        /// <summary>
        /// This is true only when no items are selected but a FolderPath is present, as when the
        /// user clicks on empty space inside a folder.
        /// </summary>
        internal override bool CurrentSelectionIsFromBackground {
            get {
                return (SelectedItemPaths == null || !SelectedItemPaths.Any()) && !string.IsNullOrWhiteSpace(FolderPath);
            }
        }
        #endregion
    }
}
