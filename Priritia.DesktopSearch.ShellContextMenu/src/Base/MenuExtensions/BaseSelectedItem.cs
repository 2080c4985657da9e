/*
 * Immutable pairing of a selected path with whether it was classified as a file or a directory.
 */
using System.Runtime.InteropServices;

namespace Priritia.DesktopSearch.ShellContextMenu.Base.MenuExtensions
{
    [ComVisible(false)]
    public class BaseSelectedItem : IBaseSelectedItem
    {
        public BaseSelectedItem(MenuExtensionType menuExtensionType, string path)
        {
            MenuExtensionType = menuExtensionType;
            Path = path;
        }

        public MenuExtensionType MenuExtensionType { get; }

        public string Path { get; }
    }
}
