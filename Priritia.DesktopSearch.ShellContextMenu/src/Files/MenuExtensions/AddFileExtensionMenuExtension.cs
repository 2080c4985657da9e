/*
 * Builds the shell context-menu group that asks the search application to add the extensions of
 * the selected files, in a plain form or as a property, image, music or video extension.
 * CreateMenu makes each item and picks a singular or plural label and icon from IsMultiSelection.
 * Each item's Click handler passes its own switch to AddExtension. AddExtension hands that switch
 * and AggregatedSelectedItemPaths to PostCommandToCdsProcess from the base class. CanShowMenu
 * never filters, so whether these items appear depends only on whether this extension is created.
 */
using Priritia.DesktopSearch.ShellContextMenu.Base.MenuExtensions;
using Priritia.DesktopSearch.ShellContextMenu.Base.MenuExtensions.Files;
using Priritia.DesktopSearch.ShellContextMenu.Resources;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Priritia.DesktopSearch.ShellContextMenu.Files.MenuExtensions {
    /// <summary>
    /// Hidden from COM. Only the class marked ComVisible(true) that registers the shell association
    /// is exposed, and this class supplies menu items to it.
    /// </summary>
    [ComVisible(false)]
    public class AddFileExtensionMenuExtension : BaseFileMenuExtension {
        public AddFileExtensionMenuExtension (IList<IBaseSelectedItem> selectedItemPaths) : base ( selectedItemPaths ) {

        }

        /// <summary>
        /// Counts the selection on every read. Two or more items give the plural texts and icons.
        /// One item, or an empty list, gives the singular ones.
        /// </summary>
        internal override bool IsMultiSelection => SelectedItemPaths.Count > 1;

        /// <summary>
        /// No check of file type or selection size is made here, so all five items are offered for
        /// any selection this extension receives.
        /// </summary>
        public override bool CanShowMenu () {
            return true;
        }

        /// <summary>
        /// Builds five items in a fixed order. Each one differs only in its label and the command
        /// switch it posts.
        /// </summary>
        public override ToolStripItem[] CreateMenu () {
            ToolStripMenuItem itemAddExtension;
            // Each of the five items reads IsMultiSelection separately. All of them get the same
            // answer because the selection does not change while the menu is being built.
            if (!IsMultiSelection) {
                itemAddExtension = new ToolStripMenuItem {
                    Text = UI.AddExtension,
                    Image = UI.icon_extension_add
                };
            }
            else {
                itemAddExtension = new ToolStripMenuItem {
                    Text = UI.AddExtensions,
                    Image = UI.icon_extensions_add
                };
            }
            // Handlers bind to the switch string, so changing a literal changes the command the
            // search application receives.
            itemAddExtension.Click += ( sender, args ) => {
                // The handler does not capture the paths. AggregatedSelectedItemPaths is read
                // inside AddExtension when the item is clicked, not when the menu is created.
                AddExtension ( "/addextension" );
            };

            // Property, image, music and video items reuse the generic extension icons, so only
            // the text tells them apart.
            ToolStripMenuItem itemAddPropertyExtension;
            if (!IsMultiSelection) {
                itemAddPropertyExtension = new ToolStripMenuItem {
                    Text = UI.AddPropertyExtension,
                    Image = UI.icon_extension_add
                };
            }
            else {
                itemAddPropertyExtension = new ToolStripMenuItem {
                    Text = UI.AddPropertyExtensions,
                    Image = UI.icon_extensions_add
                };
            }
            // Same pattern as the plain item. Only the posted switch differs, here
            // "/addpropertyextension".
            itemAddPropertyExtension.Click += ( sender, args ) => {
                AddExtension ( "/addpropertyextension" );
            };

            ToolStripMenuItem itemAddImageExtension;
            if (!IsMultiSelection) {
                itemAddImageExtension = new ToolStripMenuItem {
                    Text = UI.AddImageExtension,
                    Image = UI.icon_extension_add
                };
            }
            else {
                itemAddImageExtension = new ToolStripMenuItem {
                    Text = UI.AddImageExtensions,
                    Image = UI.icon_extensions_add
                };
            }
            itemAddImageExtension.Click += ( sender, args ) => {
                AddExtension ( "/addimageextension" );
            };

            ToolStripMenuItem itemAddMusicExtension;
            if (!IsMultiSelection) {
                itemAddMusicExtension = new ToolStripMenuItem {
                    Text = UI.AddMusicExtension,
                    Image = UI.icon_extension_add
                };
            }
            else {
                itemAddMusicExtension = new ToolStripMenuItem {
                    Text = UI.AddMusicExtensions,
                    Image = UI.icon_extensions_add
                };
            }
            itemAddMusicExtension.Click += ( sender, args ) => {
                AddExtension ( "/addmusicextension" );
            };

            // The video item follows the same singular and plural choice as the four items above
            // it.
            ToolStripMenuItem itemAddVideoExtension;
            if (!IsMultiSelection) {
                itemAddVideoExtension = new ToolStripMenuItem {
                    Text = UI.AddVideoExtension,
                    Image = UI.icon_extension_add
                };
            }
            else {

                itemAddVideoExtension = new ToolStripMenuItem {
                    Text = UI.AddVideoExtensions,
                    Image = UI.icon_extensions_add
                };
            }
            itemAddVideoExtension.Click += ( sender, args ) => {
                AddExtension ( "/addvideoextension" );
            };

            // Items are returned in this order: plain, property, image, music, video.
            return new List<ToolStripItem> {
                itemAddExtension,
                itemAddPropertyExtension,
                itemAddImageExtension,
                itemAddMusicExtension,
                itemAddVideoExtension
            }.ToArray ();
        }

        /// <summary>
        /// All five items post through here with the same aggregated paths, so the switch is the
        /// only thing that varies.
        /// </summary>
        private void AddExtension ( string command ) {
            // Clicking the image item with two files selected calls
            // PostCommandToCdsProcess("/addimageextension", AggregatedSelectedItemPaths). The
            // paths come from the base class in whatever combined form it builds.
            PostCommandToCdsProcess ( command, AggregatedSelectedItemPaths );
        }
    }
}
