/*
 * Offers adding the root item's folder to indexing through the shared add-folder base. It passes
 * the base an empty selection and exposes the root item's path as the single path to send. It
 * hides itself when no root item was given and otherwise follows the base visibility rule. Its
 * texts and icons are the parent-folder variants.
 */
using Priritia.DesktopSearch.ShellContextMenu.Base.MenuExtensions;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Priritia.DesktopSearch.ShellContextMenu.Common.MenuExtensions
{
    [ComVisible(false)]
    public class AddParentFolderMenuExtension : Base.MenuExtensions.Folders.BaseAddFolderMenuExtension
    {
        private readonly IBaseSelectedItem m_rootItem;

        public AddParentFolderMenuExtension(IBaseSelectedItem rootItem)
            : base(new List<IBaseSelectedItem>())
        {
            m_rootItem = rootItem;
        }

        public override bool CanShowMenu()
        {
            return m_rootItem != null && base.CanShowMenu();
        }

        /// <summary>
        /// Safe to read only when m_rootItem is set, which CanShowMenu checks before the menu is
        /// shown.
        /// </summary>
        internal override IEnumerable<string> TransformSelectedItemPaths => new List<string> { m_rootItem.Path };

        internal override bool IsMultiSelection => false;

        internal override string AddFolderText => Resources.UI.AddParentFolder;

        internal override string AddRootFolderText => Resources.UI.AddParentRootFolder;

        internal override Bitmap AddFolderImage => Resources.UI.icon_folder_parent_add;

        internal override Bitmap AddRootFolderImage => Resources.UI.icon_folder_parent_add;
    }
}
