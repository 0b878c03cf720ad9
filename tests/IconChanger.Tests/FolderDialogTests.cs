/*
 * Checks the main window's folder dialogs: About, create folder, rename, sort and scan for
 * unregistered entries. The current directory is the copied Programs folder, so Directory calls
 * with relative paths see the same entries the list shows.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace IconChanger.Tests
{
    public class FolderDialogTests : DeviceTest
    {
        [Fact]
        public void AboutShowsVersion()
        {
            string text = null;
            // The version label can only be read while About is open, so it is captured inside the
            // step.
            Click("menu_About", On("About", f => text = Controls(f).First(c => c.Name == "lblVersion").Text, Press("Close")));
            Assert.Contains("Version 1.0", text);
        }

        [Fact]
        public void CreateNewFolderRefusesEmptyNameThenCreatesTypedOne()
        {
            Click("menu_CreateFolder",
                On("Create New Folder", Press("Save")),
                Box("Name Missing", "OK"),
                On("Create New Folder", Set("txName", "Office"), Press("Save")));
            // Games is the only folder at start, so finding just Games and Office shows the first
            // Save created nothing.
            Assert.Equal(new[] { "Games", "Office" }, Directory.GetDirectories(".").Select(Path.GetFileName).OrderBy(n => n));
        }

        [Fact]
        public void RenameGivesTheEntryTheTypedNameInItsFolder()
        {
            // Rename works on the entry selected inside the opened folder, and the new name lands
            // in that folder on disk.
            Open("Games");
            Select("Solitaire.lnk");
            Click("menu_RenameFolder", On("Rename", Set("txName", "Cards.lnk"), Press("Save")));
            Assert.Equal(new[] { "Cards.lnk" }, Directory.GetFiles("Games").Select(Path.GetFileName));
        }

        [Fact]
        public void SortWritesRanksInChosenOrderLeavingParentOut()
        {
            Open("Settings");
            // Skip(1) drops the ".." entry that leads back up.
            string[] before = Names.Skip(1).ToArray();
            string[] shown = null;
            Click("menu_Arrange", On("Sort Current Items",
                f => shown = ((ListBox)Controls(f).First(c => c.Name == "lbItems")).Items.Cast<ListViewItem>().Select(i => i.Text).ToArray(),
                f => ((ListBox)Controls(f).First(c => c.Name == "lbItems")).SelectedIndex = 1,
                Press("Up"), Press("Save")));
            // The sort dialog lists the same items in the same order as the list, without "..".
            Assert.Equal(before, shown);
            // Selecting the second item and pressing Up swaps the first two, and the list shows
            // that order after Save.
            Assert.Equal(new[] { "..", before[1], before[0] }, Names);
            // The ".." entry stands for the start key itself, which gets no Rank of its own.
            Assert.Null(Reg(Start, "Rank"));
        }

        [Fact]
        public void ScanRegistersUnregisteredFoldersAndShortcuts()
        {
            // Office exists on disk with no registry key. Tasks.lnk is the unregistered shortcut
            // in the sample device.
            Directory.CreateDirectory("Office");
            string[] found = null;
            Click("menu_FixMissing", On("Scan unregistered shortcuts",
                f => found = ((ListBox)Controls(f).First(c => c.Name == "lbMissing")).Items.Cast<string>().ToArray(),
                Press("Register")));
            Assert.Equal(new[] { @"\Office", @"\Tasks.lnk" }, found.OrderBy(n => n));
            Assert.Contains("Office", Names);
            Assert.Contains("Tasks.lnk", Names);
        }
    }
}
