/*
 * Offers one menu item that asks the desktop search process to prioritize indexing of a folder.
 * With exactly one selected item, that item's path is sent. With none or several, the root item's
 * path is sent instead, under the parent-folder text and icon. The click handler joins the chosen
 * paths and posts them with the /prioritizefolderindexing switch.
 */
using Priritia.DesktopSearch.ShellContextMenu.Base.MenuExtensions;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Priritia.DesktopSearch.ShellContextMenu.Common.MenuExtensions
{
    [ComVisible(false)]
    public class PrioritizeFolderIndexingMenuExtension : Base.MenuExtensions.Folders.BaseFolderMenuExtension
    {
        private readonly IBaseSelectedItem m_rootItem;

        public PrioritizeFolderIndexingMenuExtension(IBaseSelectedItem rootItem)
            : base(new List<IBaseSelectedItem>())
        {
            m_rootItem = rootItem;
        }

        public PrioritizeFolderIndexingMenuExtension(IBaseSelectedItem rootItem, IList<IBaseSelectedItem> selectedItemPaths)
            : base(selectedItemPaths)
        {
            m_rootItem = rootItem;
        }


        /// <summary>
        /// For example, zero selected items gives true, one gives false, and three gives true.
        /// </summary>
        internal override bool IsMultiSelection => !SelectedItemPaths.Any() || SelectedItemPaths.Count > 1;

        /// <summary>
        /// Shown for exactly one selected item, or in multi mode when a root item exists. For
        /// example, three folders with no root item hide the entry.
        /// </summary>
        public override bool CanShowMenu() => (IsMultiSelection && m_rootItem != null) || SelectedItemPaths.Count == 1;

        public override ToolStripItem[] CreateMenu()
        {
            var menuItems = new List<ToolStripItem>();

            var menuItem = IsMultiSelection
                ? new ToolStripMenuItem
                {
                    Text = Resources.UI.PrioritizeParentFolderIndexing,
                    Image = Resources.UI.icon_folder_parent_priority
                }
                : new ToolStripMenuItem
                {
                    Text = Resources.UI.PrioritizeFolderIndexing,
                    Image = Resources.UI.icon_folder_priority
                };

            menuItem.Click += (sender, args) => { PrioritizeFolderIndexing(); };
            menuItems.Add(menuItem);
            return menuItems.ToArray();
        }

        /// <summary>
        /// In multi mode only the root path is sent, so three selected folders collapse to the one
        /// root path.
        /// </summary>
        internal override IEnumerable<string> TransformSelectedItemPaths => IsMultiSelection
            ? new List<string> { m_rootItem.Path }
            : SelectedItemPaths.Select(selectedItemPath => selectedItemPath.Path);

        private void PrioritizeFolderIndexing()
        {
            PostCommandToCdsProcess("/prioritizefolderindexing", AggregatedSelectedItemPaths);
        }
    }
}
