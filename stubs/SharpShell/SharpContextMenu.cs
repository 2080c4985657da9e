// Stand-in for SharpShell.SharpContextMenu.SharpContextMenu from the SharpShell package, which NuGet
// does not serve here. In place of the COM calls that Windows Explorer makes, a host calls
// Initialize with the selection and then QueryContextMenu.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SharpShell.SharpContextMenu
{
    public abstract class SharpContextMenu
    {
        /// <summary>
        /// The selected files and folders; empty for a click on a folder's background.
        /// </summary>
        protected IEnumerable<string> SelectedItemPaths { get; private set; } = Enumerable.Empty<string>();

        /// <summary>
        /// The folder that was clicked on, for a click on its background.
        /// </summary>
        protected string FolderPath { get; private set; }

        protected abstract bool CanShowMenu();

        protected abstract ContextMenuStrip CreateMenu();

        /// <summary>
        /// Hands over what Explorer hands to the extension before it asks for the menu.
        /// </summary>
        public void Initialize(string folderPath, IEnumerable<string> selectedItemPaths)
        {
            FolderPath = folderPath;
            SelectedItemPaths = selectedItemPaths?.ToList() ?? new List<string>();
        }

        /// <summary>
        /// The menu that Explorer would show, or null when the extension shows none.
        /// </summary>
        public ContextMenuStrip QueryContextMenu()
        {
            return CanShowMenu() ? CreateMenu() : null;
        }
    }
}
