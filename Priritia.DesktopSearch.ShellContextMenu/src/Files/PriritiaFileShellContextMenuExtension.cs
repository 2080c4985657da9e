/*
 * Registers the context-menu extension for all files and for files of unknown type. It supplies
 * the directory of the first selected file as the root item that the menu works on.
 */
using Priritia.DesktopSearch.ShellContextMenu.Base;
using Priritia.DesktopSearch.ShellContextMenu.Base.MenuExtensions;
using Priritia.DesktopSearch.ShellContextMenu.System.IO;
using SharpShell.Attributes;
using System.Linq;
using System.Runtime.InteropServices;

namespace Priritia.DesktopSearch.ShellContextMenu.Files {
    [ComVisible(true)]
    [COMServerAssociation(AssociationType.AllFiles)]
    [COMServerAssociation(AssociationType.UnknownFiles)]
    public class PriritiaFileShellContextMenuExtension : BaseShellContextMenuExtension {
        #region Properties
        internal override IBaseSelectedItem RootPath {
            get {
                // Only the first selected path is used. Its directory is wrapped as given, without
                // checking whether it came back empty.
                if (SelectedItemPaths == null || !SelectedItemPaths.Any()) {
                    return null;
                }

                return new BaseSelectedItem(MenuExtensionType.Directory, SelectedItemPaths.First().SafeGetDirectoryName());
            }
        }
        #endregion
    }
}
