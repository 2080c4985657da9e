/*
 * Builds a two-item context menu for folder selections. One item posts an add-folder command and
 * the other an add-root-folder command, and both pass the selected folder paths. Subclasses supply
 * only the captions and images through the four abstract properties.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Priritia.DesktopSearch.ShellContextMenu.Base.MenuExtensions.Folders
{
    [ComVisible(false)]
    public abstract class BaseAddFolderMenuExtension : BaseFolderMenuExtension
    {
        internal abstract string AddFolderText { get; }

        internal abstract string AddRootFolderText { get; }

        internal abstract Bitmap AddFolderImage { get; }

        internal abstract Bitmap AddRootFolderImage { get; }

        protected BaseAddFolderMenuExtension(IList<IBaseSelectedItem> selectedItemPaths) : base(selectedItemPaths)
        {
        }

        /// <summary>
        /// Returns true without looking at SelectedItemPaths, so the menu appears even when the
        /// constructor's filter left no directories.
        /// </summary>
        public override bool CanShowMenu()
        {
            return true;
        }

        public override ToolStripItem[] CreateMenu()
        {
            var addFolderMenuItem = new ToolStripMenuItem
            {
                Text = AddFolderText,
                Image = AddFolderImage
            };
            // The handler runs only on click, so AggregatedSelectedItemPaths is read at that
            // moment rather than when the menu is built.
            addFolderMenuItem.Click += (sender, args) => AddFolder();

            var addRootFolderMenuItem = new ToolStripMenuItem
            {
                Text = AddRootFolderText,
                Image = AddRootFolderImage
            };
            // Each item calls its own private method, and that method picks the command string, so
            // swapping these handlers would swap the commands.
            addRootFolderMenuItem.Click += (sender, args) => AddRootFolder();

            return new List<ToolStripItem>
            {
                addFolderMenuItem,
                addRootFolderMenuItem
            }.ToArray();
        }

        private void AddFolder()
        {
            PostCommandToCdsProcess("/addfolder", AggregatedSelectedItemPaths);
        }

        private void AddRootFolder()
        {
            PostCommandToCdsProcess("/addrootfolder", AggregatedSelectedItemPaths);
        }
    }
}
