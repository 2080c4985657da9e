/*
 * Declares the contract that menu extensions implement and the shape of a selected shell item,
 * tagged by kind so that the base classes can separate files from directories.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Priritia.DesktopSearch.ShellContextMenu.Base.MenuExtensions
{
    [ComVisible(false)]
    public interface IBaseMenuExtension
    {
        IList<IBaseSelectedItem> SelectedItemPaths { get; }
        bool CanShowMenu();

        ToolStripItem[] CreateMenu();
    }

    [ComVisible(false)]
    public interface IBaseSelectedItem
    {
        MenuExtensionType MenuExtensionType { get; }

        string Path { get; }
    }

    [ComVisible(false)]
    public enum MenuExtensionType
    {
        /// <summary>
        /// Items tagged None are dropped by both the file and the folder base classes.
        /// </summary>
        None,
        File,
        Directory
    }
}
