/*
 * Each test selects paths under the fixture's temporary docs folder, builds the menu, clicks one
 * entry by its text and compares the command line written to received-commands.log in the install
 * folder. The fixture is created once and shared by the tests of the class. The tests run one at a
 * time, since they share the registry key and the log file. Click deletes the log first and waits
 * up to thirty seconds for it to reappear, so an assertion sees only the command of its own click.
 */
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Priritia.DesktopSearch.ShellContextMenu.Tests
{
    /// <summary>
    /// One test a menu command: Explorer's selection, the extension's menu, a click, and the
    /// command line the desktop search program receives.
    /// </summary>
    public class MenuCommandTests : IClassFixture<ExplorerFixture>
    {
        private readonly ExplorerFixture m_explorer;

        public MenuCommandTests(ExplorerFixture explorer)
        {
            m_explorer = explorer;
        }

        [Fact]
        public void SearchInFolder_SendsTheSelectedFolder()
        {
            var menu = m_explorer.Select(m_explorer.In("a"));

            Assert.Equal("/searchfolder=" + m_explorer.In("a"), m_explorer.Click(menu, "Search in this folder with Priritia Desktop"));
        }

        [Fact]
        public void AddFolder_SendsTheSelectedFolders()
        {
            var menu = m_explorer.Select(m_explorer.In("a"), m_explorer.In("b"));
            // The expected value joins the folders with a pipe, in the order they were selected.
            var folders = m_explorer.In("a") + "|" + m_explorer.In("b");

            Assert.Equal("/addfolder=" + folders, m_explorer.Click(menu, "Retrieve details from these folders"));
            // Two entries share this text; the second, picked by occurrence 2, sends the
            // root-folder command with the same folders.
            Assert.Equal("/addrootfolder=" + folders, m_explorer.Click(menu, "Retrieve details from these folders", 2));
        }

        [Fact]
        public void RemoveFolder_SendsTheSelectedFolder()
        {
            var menu = m_explorer.Select(m_explorer.In("a"));

            Assert.Equal("/removefolder=" + m_explorer.In("a"), m_explorer.Click(menu, "Do not retrieve details from this folder"));
            // The root-folder variant of this entry has its own text, so no occurrence number is
            // needed.
            Assert.Equal("/removerootfolder=" + m_explorer.In("a"), m_explorer.Click(menu, "Do not retrieve details from this root folder"));
        }

        [Fact]
        public void PrioritizeFolderIndexing_SendsTheSelectedFolder()
        {
            var menu = m_explorer.Select(m_explorer.In("b"));

            Assert.Equal("/prioritizefolderindexing=" + m_explorer.In("b"), m_explorer.Click(menu, "Record search details from this folder"));
        }

        [Theory]
        [InlineData("Restrict search to this extension", "/addextension")]
        [InlineData("Restrict search to extension with this data", "/addpropertyextension")]
        [InlineData("Restrict search to this image extension", "/addimageextension")]
        [InlineData("Restrict search to this music extension", "/addmusicextension")]
        [InlineData("Restrict search to this video extension", "/addvideoextension")]
        public void RestrictToExtension_SendsTheFileExtension(string entry, string command)
        {
            var menu = m_explorer.Select(m_explorer.In("y.pdf"));

            // The extension is sent with its leading dot, as taken from y.pdf, for all five
            // entries.
            Assert.Equal(command + "=.pdf", m_explorer.Click(menu, entry));
        }

        [Fact]
        public void RemoveExtensionFilter_SendsTheFileExtension()
        {
            var menu = m_explorer.Select(m_explorer.In("x.txt"));

            Assert.Equal("/removeextension=.txt", m_explorer.Click(menu, "Remove this extension filter"));
        }

        [Fact]
        public void MenuShape_OneSubmenuWithTheApplicationNameAndIcon()
        {
            var menu = m_explorer.Select(m_explorer.In("a"));

            // Assert.Single fails unless the strip holds exactly one item, the submenu that
            // carries every entry.
            var submenu = Assert.IsType<ToolStripMenuItem>(Assert.Single(menu.Items));
            Assert.Equal("Priritia Desktop Search", submenu.Text);
            Assert.NotNull(submenu.Image);
            // For one folder both Retrieve entries show the same text; only their position tells
            // which command they send.
            Assert.Equal(new[]
            {
                "Search in this folder with Priritia Desktop",
                "----",
                "Retrieve details from this folder",
                "Retrieve details from this folder",
                "----",
                "Record search details from this folder",
                "----",
                "Do not retrieve details from this folder",
                "Do not retrieve details from this root folder"
            }, ExplorerFixture.Entries(menu));
        }

        [Fact]
        public void MenuShape_NoMenuWhenNothingApplies()
        {
            // With no folder and no selected paths, QueryContextMenu returns null instead of an
            // empty strip.
            Assert.Null(m_explorer.Background(null));
        }

        [Fact]
        public void Settings_InstallDirFromTheRegistryAndEnglishByDefault()
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");

            var menu = m_explorer.Select(m_explorer.In("a"));

            // Select changed the thread's UI culture from the German set above to English, because
            // the fixture keeps UILanguage removed.
            Assert.Equal("en", Thread.CurrentThread.CurrentUICulture.Name);
            // The log is read from InstallDir, so a matching command shows the click used the
            // InstallDir value from the registry.
            Assert.Equal("/searchfolder=" + m_explorer.In("a"), m_explorer.Click(menu, "Search in this folder with Priritia Desktop"));
        }
    }
}
