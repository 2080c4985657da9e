/*
 * Offers removing the root item's folder from indexing through the shared remove-folder base. It
 * passes the base an empty selection and exposes only the root item's path. It hides itself when
 * no root item was given and otherwise follows the base visibility rule, and it uses the
 * parent-folder texts and icons.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using Priritia.DesktopSearch.ShellContextMenu.Base.MenuExtensions;

namespace Priritia.DesktopSearch.ShellContextMenu.Common.MenuExtensions
{
    [ComVisible(false)]
    public class RemoveParentFolderMenuExtension : Base.MenuExtensions.Folders.BaseRemoveFolderMenuExtension
    {
        private readonly IBaseSelectedItem m_rootItem;

        public RemoveParentFolderMenuExtension(IBaseSelectedItem rootItem)
            : base(new List<IBaseSelectedItem>())
        {
            m_rootItem = rootItem;
        }

        public override bool CanShowMenu()
        {
            return m_rootItem != null && base.CanShowMenu();
        }

        /// <summary>
        /// Read when the command is built. CanShowMenu has already required m_rootItem to be
        /// non-null.
        /// </summary>
        internal override IEnumerable<string> TransformSelectedItemPaths => new List<string> { m_rootItem.Path };

        internal override bool IsMultiSelection => false;

        internal override string RemoveFolderText => Resources.UI.RemoveParentFolder;

        internal override string RemoveRootFolderText => Resources.UI.RemoveRootParentFolder;

        internal override Bitmap RemoveFolderImage => Resources.UI.icon_folder_parent_remove;

        internal override Bitmap RemoveRootFolderImage => Resources.UI.icon_folder_parent_remove;
    }
}
