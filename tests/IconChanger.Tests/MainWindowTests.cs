/*
 * Tests the main window on the sample device: list order, folder navigation, icon changes, delete,
 * refresh, reset, garbage and default icons, cache clearing, exit and the rank comparer. Most
 * tests use a menu item and then read back the list, the registry or the captured console output.
 * Image indexes are compared with each other, never with fixed numbers.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JWMD.Registry;
using Xunit;

namespace IconChanger.Tests
{
    public class MainWindowTests : DeviceTest
    {
        [Fact]
        public void StartListsEntriesByRankAndCreatesToday()
        {
            // Entries run by rank, highest first. Today is created with rank 400000, which places
            // it after Calculator.lnk and before Notes.lnk.
            Assert.Equal(new[] { "Games", "Calculator.lnk", "Today", "Notes.lnk", "Settings" }, Names);
            // SubItems[1] shows the rank as text.
            Assert.Equal("600000", Item("Games").SubItems[1].Text);
            Assert.Equal("400000", Reg(Start + @"\Today", "Rank"));
            // Games has its own icon, the shortcuts the placeholder.
            Assert.NotEqual(Item("Notes.lnk").ImageIndex, Item("Games").ImageIndex);
            Assert.Equal(Item("Notes.lnk").ImageIndex, Item("Calculator.lnk").ImageIndex);
        }

        [Fact]
        public void OpenFolderShowsAppletNamesAndParentGoesBack()
        {
            Open("Settings");
            // The first entry inside a folder is "..". The applets are sorted here, so their own
            // order does not matter.
            Assert.Equal("..", Names[0]);
            Assert.Equal(new[] { "Lock", "Sounds & Notifications" }, Names.Skip(1).OrderBy(n => n));

            // Opening ".." returns to the start list, whose first entry is Games.
            Open("..");
            Assert.Equal("Games", Names[0]);
            Open("Games");
            Assert.Equal(new[] { "..", "Solitaire.lnk" }, Names);
        }

        [Fact]
        public void ChangeIconShowsPickedPngAndRemoveIconClearsIt()
        {
            string png = Path.Combine(Root, "games.png");
            Select("Calculator.lnk");
            Click("menu_ChangeIcon", On("Select image for \"Calculator.lnk\"", Pick(png)));
            // The Icon value stores the picked path itself.
            Assert.Equal(png, Reg(Start + @"\Calculator.lnk", "Icon"));
            // Calculator.lnk now has an image different from the shared placeholder that Notes.lnk
            // uses.
            Assert.NotEqual(Item("Notes.lnk").ImageIndex, Item("Calculator.lnk").ImageIndex);

            Select("Calculator.lnk");
            Click("menu_RemoveIcon");
            // Removing the icon writes an empty Icon value instead of deleting it, and the entry
            // falls back to the placeholder image.
            Assert.Equal("", Reg(Start + @"\Calculator.lnk", "Icon"));
            Assert.Equal(Item("Notes.lnk").ImageIndex, Item("Calculator.lnk").ImageIndex);
        }

        [Fact]
        public void DeleteAsksFirstAndNoKeepsTheEntry()
        {
            Select("Notes.lnk");
            // Answering No keeps both the list entry and the file.
            Click("menu_DeleteFolder", Box("Confirmation", "No"));
            Assert.Contains("Notes.lnk", Names);

            Select("Notes.lnk");
            Click("menu_DeleteFolder", Box("Confirmation", "Yes"));
            Assert.DoesNotContain("Notes.lnk", Names);
            // Answering Yes also removes the shortcut file, which is checked relative to the
            // copied Programs folder.
            Assert.False(File.Exists("Notes.lnk"));
        }

        [Fact]
        public void RefreshListAndStartMenu()
        {
            // A rank of 900000 beats Games' 600000, so after the refresh Notes.lnk comes first.
            IO.SetRegValue(@"HKEY_LOCAL_MACHINE\" + Start + @"\Notes.lnk", "Rank", "900000");
            Click("menu_RefreshList");
            Assert.Equal("Notes.lnk", Names[0]);

            Click("menu_RefreshStartMenu");
            Assert.Contains("start menu was told to refresh", Output.ToString());
        }

        [Fact]
        public void ResetDeviceAsksAndNoDoesNothing()
        {
            Click("menu_ResetDevice", Box("Confirmation", "No"));
            // Nothing containing "reset" is printed when No is chosen.
            Assert.DoesNotContain("reset", Output.ToString());

            Click("menu_ResetDevice", Box("Confirmation", "Yes"));
            Assert.Contains("device would reset now", Output.ToString());
        }

        [Fact]
        public void GarbageIconsAppearAndGoAgain()
        {
            // Setup turns _show_garbage_icons off, so the first click shows the garbage entries
            // and the second hides them again.
            Click("menu_ShowGarbageIcon");
            Assert.Contains("Old Game.lnk", Names);

            Click("menu_ShowGarbageIcon");
            Assert.DoesNotContain("Old Game.lnk", Names);
        }

        [Fact]
        public void DefaultIconsShowForAllOrForTheSelectedEntry()
        {
            int own = Item("Games").ImageIndex;
            // This menu item toggles: the first click replaces Games' own image, and the second
            // restores it.
            Click("menu_ShowDefaultProgramIcons");
            Assert.NotEqual(own, Item("Games").ImageIndex);
            Click("menu_ShowDefaultProgramIcons");
            Assert.Equal(own, Item("Games").ImageIndex);

            int calculator = Item("Calculator.lnk").ImageIndex;
            Select("Games");
            // The default icon for the selected entry changes only that entry and leaves
            // Calculator.lnk as it was.
            Click("menu_ShowDefaultIcon");
            Assert.NotEqual(own, Item("Games").ImageIndex);
            Assert.Equal(calculator, Item("Calculator.lnk").ImageIndex);
            Click("menu_HideDefaultIcon");
            Assert.Equal(own, Item("Games").ImageIndex);

            // Inside a folder, ".." keeps its own image both ways.
            Open("Games");
            int parent = Item("..").ImageIndex;
            Click("menu_ShowDefaultProgramIcons");
            Assert.Equal(parent, Item("..").ImageIndex);
            Click("menu_ShowDefaultProgramIcons");
            Assert.Equal(parent, Item("..").ImageIndex);
            // No error box may have appeared during any of these clicks.
            Assert.DoesNotContain("Error Occured", Opened);
        }

        [Fact]
        public void ClearIconCacheDeletesCachesThenOffersReset()
        {
            // The cache is read from the ApplicationData folder, so the sample's cache files are
            // copied there first.
            string cache = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "HTC", "ProgLauncher");
            Directory.CreateDirectory(cache);
            foreach (string file in Directory.GetFiles(Path.Combine(Root, ".config", "HTC", "ProgLauncher")))
            {
                File.Copy(file, Path.Combine(cache, Path.GetFileName(file)), true);
            }

            // Yes confirms the clearing, OK closes a box with an empty caption, and No declines
            // the reset offered afterwards.
            Click("menu_HTCSense_ClearIconCache", Box("Clean Icon Cache", "Yes"), Box("", "OK"), Box("Confirmation", "No"));
            Assert.Empty(Directory.GetFiles(cache, "*.bmg"));
        }

        [Fact]
        public void ExitEndsTheProgram()
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Tick += delegate { timer.Stop(); ((MenuItem)Field(Window, "menu_Exit")).PerformClick(); };
            timer.Start();
            // Application.Run blocks until the window closes. The timer's first tick stops the
            // timer and clicks Exit inside the running loop.
            Application.Run(Window);
            Assert.True(Window.IsDisposed);
        }

        [Fact]
        public void SortComparerOrdersRanksAsNumbersHighestFirst()
        {
            ArrayList list = new ArrayList();
            // Sorted as text in descending order, these ranks come out 9, 400000, 10. Sorted as
            // numbers they come out 400000, 10, 9.
            foreach (string rank in new[] { "9", "400000", "10" })
            {
                ListViewItem item = new ListViewItem(rank);
                item.SubItems.Add(rank);
                list.Add(new SortWrapper(item, 1));
            }
            // The false argument gives highest first here, as the expected order shows.
            list.Sort(new SortWrapper.SortComparer(false));
            Assert.Equal(new[] { "400000", "10", "9" }, list.Cast<SortWrapper>().Select(w => w.sortItem.Text));
        }
    }
}
