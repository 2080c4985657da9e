/*
 * Narrows a selection to its directory items and exposes their distinct paths as the base for
 * folder menu extensions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Priritia.DesktopSearch.ShellContextMenu.Base.MenuExtensions.Folders
{
    [ComVisible(false)]
    public abstract class BaseFolderMenuExtension : BaseMenuExtension
    {
        protected BaseFolderMenuExtension(IList<IBaseSelectedItem> selectedItemPaths)
        {
            // Null input yields an empty list, and File or None items are discarded here, so
            // subclasses see only directories.
            this.SelectedItemPaths = selectedItemPaths != null
                ? selectedItemPaths.Where(p => p.MenuExtensionType == MenuExtensionType.Directory).ToList()
                : new List<IBaseSelectedItem>();
        }

        public override IList<IBaseSelectedItem> SelectedItemPaths { get; }

        internal override IEnumerable<string> TransformSelectedItemPaths
        {
            // Duplicate paths are removed by exact, case-sensitive string comparison.
            get { return this.SelectedItemPaths.Select(selectedItemPath => selectedItemPath.Path).Distinct(); }
        }
    }
}
