/*
 * Filters a shell selection down to its file items and exposes their distinct extensions, giving
 * file-oriented menu extensions a base that ignores any selected folders.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Priritia.DesktopSearch.ShellContextMenu.System.IO;

namespace Priritia.DesktopSearch.ShellContextMenu.Base.MenuExtensions.Files
{
    [ComVisible(false)]
    public abstract class BaseFileMenuExtension : BaseMenuExtension
    {
        protected BaseFileMenuExtension(IList<IBaseSelectedItem> selectedItemPaths)
        {
            // A null selection becomes an empty list rather than null, and items that are not
            // files are dropped.
            this.SelectedItemPaths = selectedItemPaths != null
                ? selectedItemPaths.Where(p => p.MenuExtensionType == MenuExtensionType.File).ToList()
                : new List<IBaseSelectedItem>();
        }

        public override IList<IBaseSelectedItem> SelectedItemPaths { get; }

        internal override IEnumerable<string> TransformSelectedItemPaths
        {
            // Distinct compares case-sensitively, so two files with the same extension give one
            // entry, but extensions that differ only in case stay separate.
            get { return this.SelectedItemPaths.Select(selectedItemPath => selectedItemPath.Path.SafeGetExtension()).Distinct(); }
        }
    }
}
