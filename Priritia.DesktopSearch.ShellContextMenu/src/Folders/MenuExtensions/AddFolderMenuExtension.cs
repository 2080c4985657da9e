/*
 * Supplies the labels and icons that the inherited add-folder menu shows for folders. It picks the
 * plural forms whenever more than one folder is selected.
 */
using Priritia.DesktopSearch.ShellContextMenu.Base.MenuExtensions;
using Priritia.DesktopSearch.ShellContextMenu.Base.MenuExtensions.Folders;
using Priritia.DesktopSearch.ShellContextMenu.Resources;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Priritia.DesktopSearch.ShellContextMenu.Folders.MenuExtensions {
    [ComVisible(false)]
    public class AddFolderMenuExtension : BaseAddFolderMenuExtension {
        public AddFolderMenuExtension (IList<IBaseSelectedItem> selectedItemPaths) : base ( selectedItemPaths ) {

        }

        /// <summary>
        /// A single selected folder, or none, counts as a single selection.
        /// </summary>
        internal override bool IsMultiSelection => SelectedItemPaths.Count > 1;

        internal override string AddFolderText => IsMultiSelection ? UI.AddFolders : UI.AddFolder;

        internal override string AddRootFolderText => IsMultiSelection ? UI.AddRootFolders : UI.AddRootFolder;

        internal override Bitmap AddFolderImage => IsMultiSelection ? UI.icon_folders_add : UI.icon_folder_add;

        /// <summary>
        /// The root-folder entry uses the same icons as the plain add-folder entry in both cases;
        /// only its text differs.
        /// </summary>
        internal override Bitmap AddRootFolderImage => IsMultiSelection ? UI.icon_folders_add : UI.icon_folder_add;
    }
}
