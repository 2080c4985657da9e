/*
 * Offers removing the selected folders from indexing through the shared remove-folder base. It
 * picks plural texts and icons when more than one folder is selected and singular ones otherwise.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Priritia.DesktopSearch.ShellContextMenu.Folders.MenuExtensions
{
    [ComVisible(false)]
    public class RemoveFolderMenuExtension : Base.MenuExtensions.Folders.BaseRemoveFolderMenuExtension
    {
        public RemoveFolderMenuExtension(IList<Base.MenuExtensions.IBaseSelectedItem> selectedItemPaths)
            : base(selectedItemPaths)
        {
        }

        /// <summary>
        /// For example, one folder gives false and two give true. An empty selection also gives
        /// false, so the singular texts are used.
        /// </summary>
        internal override bool IsMultiSelection => SelectedItemPaths.Count > 1;

        internal override string RemoveFolderText => IsMultiSelection
            ? Resources.UI.RemoveFolders
            : Resources.UI.RemoveFolder;

        internal override string RemoveRootFolderText => IsMultiSelection
            ? Resources.UI.RemoveRootFolders
            : Resources.UI.RemoveRootFolder;

        internal override Bitmap RemoveFolderImage => IsMultiSelection
            ? Resources.UI.icon_folders_remove
            : Resources.UI.icon_folder_remove;

        internal override Bitmap RemoveRootFolderImage => IsMultiSelection
            ? Resources.UI.icon_folders_remove
            : Resources.UI.icon_folder_remove;
    }
}
