/*
 * Builds a two-item context menu for folder selections that posts either a remove-folder or a
 * remove-root-folder command with the selected paths. Captions and images come from the subclass
 * through the four abstract properties. Both items send the same aggregated path set and differ
 * only in the command string.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Priritia.DesktopSearch.ShellContextMenu.Base.MenuExtensions.Folders
{
    [ComVisible(false)]
    public abstract class BaseRemoveFolderMenuExtension : BaseFolderMenuExtension
    {
        internal abstract string RemoveFolderText { get; }

        internal abstract string RemoveRootFolderText { get; }

        internal abstract Bitmap RemoveFolderImage { get; }

        internal abstract Bitmap RemoveRootFolderImage { get; }

        protected BaseRemoveFolderMenuExtension(IList<IBaseSelectedItem> selectedItemPaths) : base(selectedItemPaths)
        {
        }

        /// <summary>
        /// Returns true without looking at SelectedItemPaths, so the menu is offered even when no
        /// directory survived the constructor's filter.
        /// </summary>
        public override bool CanShowMenu()
        {
            return true;
        }

        public override ToolStripItem[] CreateMenu()
        {
            var removeFolderMenuItem = new ToolStripMenuItem
            {
                Text = RemoveFolderText,
                Image = RemoveFolderImage
            };
            // Each click handler calls its own private method, which chooses the command, so
            // swapping these lambdas would swap the commands.
            removeFolderMenuItem.Click += (sender, args) => RemoveFolder();

            var removeRootFolderMenuItem = new ToolStripMenuItem
            {
                Text = RemoveRootFolderText,
                Image = RemoveRootFolderImage
            };
            removeRootFolderMenuItem.Click += (sender, args) => RemoveRootFolder();

            return new List<ToolStripItem>
            {
                removeFolderMenuItem,
                removeRootFolderMenuItem
            }.ToArray();
        }

        private void RemoveFolder()
        {
            PostCommandToCdsProcess("/removefolder", AggregatedSelectedItemPaths);
        }

        private void RemoveRootFolder()
        {
            PostCommandToCdsProcess("/removerootfolder", AggregatedSelectedItemPaths);
        }
    }
}
