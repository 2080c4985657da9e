/*
 * Builds one Explorer context-menu entry that, when clicked, passes the "/removeextension" command
 * and the aggregated selected paths to the inherited PostCommandToCdsProcess. The entry's text and
 * icon switch between singular and plural forms depending on how many items are selected.
 * CanShowMenu returns true, so the entry is offered for every selection.
 */
using Priritia.DesktopSearch.ShellContextMenu.Base.MenuExtensions;
using Priritia.DesktopSearch.ShellContextMenu.Base.MenuExtensions.Files;
using Priritia.DesktopSearch.ShellContextMenu.Resources;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Priritia.DesktopSearch.ShellContextMenu.Files.MenuExtensions {
    [ComVisible(false)]
    public class RemoveFileExtensionMenuExtension : BaseFileMenuExtension {
        public RemoveFileExtensionMenuExtension (IList<IBaseSelectedItem> selectedItemPaths) : base ( selectedItemPaths ) {

        }

        /// <summary>
        /// More than one item counts as a multi-selection, so a single item or an empty list gets
        /// the singular text and icon.
        /// </summary>
        internal override bool IsMultiSelection => SelectedItemPaths.Count > 1;

        public override bool CanShowMenu () {
            return true;
        }

        public override ToolStripItem[] CreateMenu () {
            ToolStripMenuItem itemRemoveExtension;
            if (!IsMultiSelection) {
                itemRemoveExtension = new ToolStripMenuItem {
                    Text = UI.RemoveExtension,
                    Image = UI.icon_extension_remove
                };
            }
            else {
                itemRemoveExtension = new ToolStripMenuItem {
                    Text = UI.RemoveExtensions,
                    Image = UI.icon_extensions_remove
                };
            }
            // The command is posted only when the user clicks the entry, not when the menu is
            // built.
            itemRemoveExtension.Click += ( sender, args ) => {
                RemoveExtension ();
            };

            return new List<ToolStripItem> {
                itemRemoveExtension
            }.ToArray ();
        }

        private void RemoveExtension () {
            PostCommandToCdsProcess ( "/removeextension", AggregatedSelectedItemPaths );
        }
    }
}
