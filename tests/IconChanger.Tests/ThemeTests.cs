/*
 * Tests saving and loading icon themes through the main window's menu. Folder deletes any existing
 * theme folder of that name first, so files from an earlier run cannot satisfy a test. Saving is
 * checked through the lines of the .ictp file and the icons copied beside it. Loading is checked
 * through the registry, the list order and the image shown.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using Xunit;

namespace IconChanger.Tests
{
    public class ThemeTests : DeviceTest
    {
        private static string Folder(string name)
        {
            string folder = Path.Combine(GlobalHelper.base_theme_folder, name);
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
            return folder;
        }

        [Fact]
        public void SaveThemeCopiesIconsAndWritesKeyIconRankLines()
        {
            string folder = Folder("Green");
            // tapped makes the extra Start press happen only once, on the first status change of
            // the running save.
            bool tapped = false;
            Click("menu_SaveTheme",
                On("Save Theme", Press("Start Packing")),
                Box("Theme Name Missing", "OK"),
                On("Save Theme", f => Controls(f).First(c => c.Name == "lblStatus").TextChanged += delegate
                    {
                        // A second tap on Start while the save runs starts no second save.
                        if (!tapped) f.BeginInvoke((MethodInvoker)delegate { Press("Start Packing")(f); });
                        tapped = true;
                    }, Set("txThemeName", "Green"), Press("Start Packing")),
                Box("Information", "OK"),
                Box("Save Theme", "OK"));
            string[] lines = File.ReadAllLines(Path.Combine(folder, "Green.ictp"));
            // The lines equalling their own Distinct() means no line was written twice.
            Assert.Equal(lines.Distinct(), lines);
            Assert.Equal("[v1.0]", lines[0]);
            // A key with its own icon is written as key;path;rank, where the path points at the
            // icon copied into the theme folder.
            Assert.Contains(Start + @"\Games;" + Path.Combine(folder, "games.png") + ";600000", lines);
            // A shortcut with no icon is written with an empty middle field.
            Assert.Contains(Start + @"\Notes.lnk;;300000", lines);
            Assert.True(File.Exists(Path.Combine(folder, "games.png")));
        }

        [Fact]
        public void SaveThemeAsksBeforeOverwritingAnExistingTheme()
        {
            string theme = Path.Combine(Folder("Green"), "Green.ictp");
            Directory.CreateDirectory(Path.GetDirectoryName(theme));
            File.WriteAllText(theme, "old");
            Click("menu_SaveTheme",
                On("Save Theme", Set("txThemeName", "Green"), Press("Start Packing")),
                Box("Theme Exists", "No"),
                On("Save Theme", Press("Cancel")));
            // Answering No to the overwrite question leaves the existing file untouched.
            Assert.Equal("old", File.ReadAllText(theme));
        }

        [Fact]
        public void LoadThemeWritesPickedThemesIconsAndRanksAndShowsTheIcons()
        {
            // The icon sits in the theme's own folder, where Save Theme puts it.
            string folder = Folder("Blue"), theme = Path.Combine(folder, "Blue.ictp"), png = Path.Combine(folder, "blue.png");
            Directory.CreateDirectory(Path.GetDirectoryName(theme));
            File.Copy(Path.Combine(Root, "games.png"), png);
            // One header and one key line, in the format LoadTheme reads, give Notes.lnk a rank of
            // 700000, above Games' 600000.
            File.WriteAllText(theme, "[v1.0]\r\n" + Start + @"\Notes.lnk;" + png + ";700000\r\n");
            Click("menu_LoadTheme",
                On("Load Theme", Press("...")),
                On("Select Files", f => f.Close()),
                On("Load Theme", Press("Load Theme")),
                Box("Theme File Missing", "OK"),
                On("Load Theme", Press("...")),
                On("Select Files", f =>
                {
                    DocumentList list = Controls(f).OfType<DocumentList>().First();
                    list.SelectedItem = list.Items.Cast<string>().Single(i => i.EndsWith("Blue.ictp"));
                    // The theme is picked in the DocumentList, and its double-click handler is
                    // called by reflection, as a double tap would do.
                    Invoke(list, "OnDoubleClick", System.EventArgs.Empty);
                }),
                On("Load Theme", Press("Load Theme")),
                Box("Load Theme", "OK"));
            // After loading, the main list is shown with Notes.lnk first because of its new rank.
            Assert.Equal("Notes.lnk", Names[0]);
            Assert.Equal(png, Reg(Start + @"\Notes.lnk", "Icon"));
            Assert.DoesNotContain("Error Occured", Opened);
            // Notes.lnk now shows the theme's icon, not the placeholder that Calculator.lnk keeps.
            Assert.NotEqual(Item("Calculator.lnk").ImageIndex, Item("Notes.lnk").ImageIndex);
        }
    }
}
