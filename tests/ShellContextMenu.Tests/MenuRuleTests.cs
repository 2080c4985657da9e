/*
 * Each test builds menus for a selection and checks their entries, their wording or the paths a
 * click sends. CommonMenus is the expected submenu when the selection is too large or mixes files
 * with folders. Its entries act on the parent folder of the first selected item, as the clicks on
 * them show. Tests that change UILanguage or InstallDir restore the value in a finally block. The
 * fixture's registry key is shared by every test in the class and is read again by later Select
 * calls and clicks.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Priritia.DesktopSearch.ShellContextMenu.Tests
{
    /// <summary>
    /// The rules the menu commands rest on: which paths an entry sends, its wording, and when the
    /// common menus on the root folder replace the specific ones.
    /// </summary>
    public class MenuRuleTests : IClassFixture<ExplorerFixture>
    {
        /// <summary>
        /// This is the singular parent-folder wording, the same that a single selected file gets,
        /// as FileSelection shows by clicking these texts.
        /// </summary>
        private static readonly string[] CommonMenus =
        {
            "Search in this parent folder with Priritia Desktop",
            "----",
            "Retrieve details from this parent folder",
            "Retrieve details from parent directory of this folder",
            "----",
            "Record search details from this parent folder",
            "----",
            "Do not retrieve details from this parent folder",
            "Do not retrieve details from parent directory of this folder"
        };

        private readonly ExplorerFixture m_explorer;

        public MenuRuleTests(ExplorerFixture explorer)
        {
            m_explorer = explorer;
        }

        [Fact]
        public void SeveralFolders_PluralWordingAndSearchInTheParentOfTheFirst()
        {
            var menu = m_explorer.Select(m_explorer.In("a"), m_explorer.In("b"));

            // Entries about the selection itself take plural wording. Search and record keep the
            // parent wording and act on the parent of the first folder.
            Assert.Equal(new[]
            {
                "Search in this parent folder with Priritia Desktop",
                "----",
                "Retrieve details from these folders",
                "Retrieve details from these folders",
                "----",
                "Record search details from this parent folder",
                "----",
                "Do not retrieve details from these folders",
                "Do not retrieve details from these root folders"
            }, ExplorerFixture.Entries(menu));
            // Both folders lie in Docs, so the parent of the first one is Docs.
            Assert.Equal("/searchfolder=" + m_explorer.Docs, m_explorer.Click(menu, "Search in this parent folder with Priritia Desktop"));
            Assert.Equal("/prioritizefolderindexing=" + m_explorer.Docs, m_explorer.Click(menu, "Record search details from this parent folder"));
        }

        [Fact]
        public void SixteenPaths_GiveTheCommonMenusAndFifteenDoNot()
        {
            // Sixteen copies of one path are selected. The count includes duplicates, so sixteen
            // paths switch to the common menus while fifteen keep the plural folder entries.
            var folders = Enumerable.Range(0, 16).Select(i => m_explorer.In("a")).ToArray();

            Assert.Equal(CommonMenus, ExplorerFixture.Entries(m_explorer.Select(folders)));
            Assert.Contains("Retrieve details from these folders", ExplorerFixture.Entries(m_explorer.Select(folders.Skip(1).ToArray())));
        }

        [Fact]
        public void FilesMixedWithFolders_GiveTheCommonMenusInEitherOrder()
        {
            // A folder first creates the folder extension, and a file first creates the file
            // extension; both must give the same common entries.
            Assert.Equal(CommonMenus, ExplorerFixture.Entries(m_explorer.Select(m_explorer.In("a"), m_explorer.In("x.txt"))));

            var menu = m_explorer.Select(m_explorer.In("x.txt"), m_explorer.In("a"));

            Assert.Equal(CommonMenus, ExplorerFixture.Entries(menu));
            // The parent of x.txt is Docs, the same parent that folder a has.
            Assert.Equal("/searchfolder=" + m_explorer.Docs, m_explorer.Click(menu, "Search in this parent folder with Priritia Desktop"));
        }

        [Fact]
        public void BackgroundClick_TargetsTheFolderShown()
        {
            // A background click passes Docs as the folder with no selection, so the entries use
            // this-folder wording and send Docs itself.
            var menu = m_explorer.Background(m_explorer.Docs);

            Assert.Equal("/searchfolder=" + m_explorer.Docs, m_explorer.Click(menu, "Search in this folder with Priritia Desktop"));
            Assert.Equal("/addfolder=" + m_explorer.Docs, m_explorer.Click(menu, "Retrieve details from this folder"));
        }

        [Fact]
        public void FileSelection_FolderEntriesActOnTheParentFolder()
        {
            // For a single file, the folder entries use the file's parent. The root-folder
            // variants send the same path and differ only in the command name.
            var menu = m_explorer.Select(m_explorer.In("x.txt"));

            Assert.Equal("/searchfolder=" + m_explorer.Docs, m_explorer.Click(menu, "Search in this parent folder with Priritia Desktop"));
            Assert.Equal("/addfolder=" + m_explorer.Docs, m_explorer.Click(menu, "Retrieve details from this parent folder"));
            Assert.Equal("/addrootfolder=" + m_explorer.Docs, m_explorer.Click(menu, "Retrieve details from parent directory of this folder"));
            Assert.Equal("/prioritizefolderindexing=" + m_explorer.Docs, m_explorer.Click(menu, "Record search details from this parent folder"));
            Assert.Equal("/removefolder=" + m_explorer.Docs, m_explorer.Click(menu, "Do not retrieve details from this parent folder"));
            Assert.Equal("/removerootfolder=" + m_explorer.Docs, m_explorer.Click(menu, "Do not retrieve details from parent directory of this folder"));
        }

        [Fact]
        public void SeveralFiles_PluralWordingAndDistinctExtensions()
        {
            // Two of the three files end in .txt. The sent list holds each extension once, in the
            // order first seen: .txt, then .pdf.
            var menu = m_explorer.Select(m_explorer.In("x.txt"), m_explorer.In("y.pdf"), m_explorer.In("z.txt"));

            Assert.Equal("/addextension=.txt|.pdf", m_explorer.Click(menu, "Restrict search to these extensions"));
            Assert.Equal("/removeextension=.txt|.pdf", m_explorer.Click(menu, "Remove these extension filters"));
        }

        [Fact]
        public void UnsupportedUiLanguage_GivesEnglish()
        {
            // An unsupported value, fr, falls back to English. The finally block removes the value
            // so later tests see the default.
            m_explorer.SetSetting("UILanguage", "fr");
            try
            {
                var menu = m_explorer.Select(m_explorer.In("a"));

                Assert.Equal("en", Thread.CurrentThread.CurrentUICulture.Name);
                Assert.Equal("Search in this folder with Priritia Desktop", ExplorerFixture.Entries(menu)[0]);
            }
            finally
            {
                m_explorer.SetSetting("UILanguage", null);
            }
        }

        [Fact]
        public void MissingInstallDir_TheClickLogsTheFailure()
        {
            // The menu is built before InstallDir is removed, so the failure comes from reading
            // the setting at click time.
            var menu = m_explorer.Select(m_explorer.In("a"));
            var error = new StringWriter();
            var standardError = Console.Error;
            m_explorer.SetSetting("InstallDir", null);
            // Console.Error is swapped for a StringWriter to capture the message. It is restored
            // in finally before the assertion, so a failure cannot leave the writer in place.
            Console.SetError(error);
            try
            {
                // Press is used instead of Click. No command reaches the log here, so Click would
                // wait thirty seconds and then fail to read the missing file.
                ExplorerFixture.Press(menu, "Search in this folder with Priritia Desktop");
            }
            finally
            {
                Console.SetError(standardError);
                // Restores the fixture's InstallDir, which later clicks need to find the log.
                m_explorer.SetSetting("InstallDir", m_explorer.InstallDir);
            }

            // The quoted part ends right after the command name, so the message carries the
            // command without the folder path.
            Assert.Contains("Unable to process Shell command: \"/searchfolder\"", error.ToString());
        }
    }
}
