/*
 * Offers one menu item that opens a search scoped to a folder in the desktop search process. A
 * single selected item is searched directly. An empty or multiple selection searches the root
 * item's folder instead, with the parent-folder text and icon. On click, the chosen paths are
 * joined and posted with the /searchfolder switch.
 */
using Priritia.DesktopSearch.ShellContextMenu.Base.MenuExtensions;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Priritia.DesktopSearch.ShellContextMenu.Common.MenuExtensions
{
    [ComVisible(false)]
    public class SearchInFolderMenuExtension : Base.MenuExtensions.Folders.BaseFolderMenuExtension
    {
        private readonly IBaseSelectedItem m_rootItem;

        public SearchInFolderMenuExtension(IBaseSelectedItem rootItem)
            : base(new List<IBaseSelectedItem>())
        {
            m_rootItem = rootItem;
        }

        public SearchInFolderMenuExtension(IBaseSelectedItem rootItem, IList<IBaseSelectedItem> selectedItemPaths)
            : base(selectedItemPaths)
        {
            m_rootItem = rootItem;
        }


        /// <summary>
        /// For example, zero selected items gives true, one gives false, and two gives true.
        /// </summary>
        internal override bool IsMultiSelection => !SelectedItemPaths.Any() || SelectedItemPaths.Count > 1;

        /// <summary>
        /// With two selected folders and a null root item, neither condition holds and the entry is
        /// hidden.
        /// </summary>
        public override bool CanShowMenu() => (IsMultiSelection && m_rootItem != null) || SelectedItemPaths.Count == 1;

        public override ToolStripItem[] CreateMenu()
        {
            var menuItems = new List<ToolStripItem>();

            var menuItem = IsMultiSelection
                ? new ToolStripMenuItem
                {
                    Text = Resources.UI.SearchInParentFolder,
                    Image = Resources.UI.icon_search_parent
                }
                : new ToolStripMenuItem
                {
                    Text = Resources.UI.SearchInFolder,
                    Image = Resources.UI.icon_search
                };
            menuItem.Click += (sender, args) => { SearchInFolder(); };
            menuItems.Add(menuItem);
            return menuItems.ToArray();
        }

        /// <summary>
        /// Multi mode ignores the selection and sends only the root path; single mode sends the one
        /// selected path.
        /// </summary>
        internal override IEnumerable<string> TransformSelectedItemPaths => IsMultiSelection
            ? new List<string> { m_rootItem.Path }
            : SelectedItemPaths.Select(selectedItemPath => selectedItemPath.Path);

        private void SearchInFolder()
        {
            PostCommandToCdsProcess("/searchfolder", AggregatedSelectedItemPaths);
        }
    }
}
