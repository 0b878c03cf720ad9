/*
 * Drives the boot screen forms from the main window's menu and checks the files and registry
 * values they leave behind. Each test makes its input files under Root, clicks a menu item and
 * answers every dialog by its title. Values that can only be read while a form is open are
 * captured inside a step and asserted after Click returns. The animated screen's settings are read
 * from the Animation key with Reg.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace IconChanger.Tests
{
    public class BootscreenTests : DeviceTest
    {
        private const string Animation = @"Software\HTC\HTCAnimation";

        private string MakeFile(string name)
        {
            // Each file's content is its own name, so reading a copied file later shows which
            // source it came from.
            string path = Path.Combine(Root, name);
            File.WriteAllText(path, name);
            return path;
        }

        [Fact]
        public void ChangeAnimatedBootscreenCopiesPickedFilesToCacheAndSavesTheirPaths()
        {
            string gif = MakeFile("boot.gif"), wav = MakeFile("boot.wav"), shown = null;
            Click("menu_ChangeAnimBS",
                On("Change Animated Bootscreen", f => shown = Controls(f).First(c => c.Name == "txGIF").Text, Press("btnBrowseGIF")),
                On("Select GIF Files", Pick(gif)),
                On("Change Animated Bootscreen", Press("btnBrowseWAV")),
                // A sound is picked in a file dialog, not in the picture picker.
                On("Open", Pick(wav)),
                On("Change Animated Bootscreen", Press("Save"), Press("Close")));
            // The GIF box already showed this path before any pick, because it was captured before
            // Browse was pressed.
            Assert.Equal(@"\Windows\animated.gif", shown);
            // The saved GIF path points into the theme cache folder, not at the picked file under
            // Root.
            Assert.Equal(Path.Combine(GlobalHelper.base_theme_cache_folder, "boot.gif"), Reg(Animation, "StartupGif"));
            // Reading the file at the saved WAV path proves that boot.wav's content was copied
            // there.
            Assert.Equal("boot.wav", File.ReadAllText(Reg(Animation, "StartupWav")));
        }

        [Fact]
        public void EmptyBoxAsksBeforeDisablingAndDefaultsAreShown()
        {
            // Saving with an empty GIF box asks for confirmation first. The later Save, with an
            // empty GIF box and a WAV picked, is answered Yes.
            string wav = MakeFile("boot.wav"), shown = null, kept = null;
            Click("menu_ChangeAnimBS",
                On("Change Animated Bootscreen", Set("txGIF", ""), Press("Save")),
                Box("Confirmation", "No"),
                On("Change Animated Bootscreen", f => kept = Reg(Animation, "StartupGif"), Set("txWAV", ""), Press("Use Default Animation"),
                    f => shown = Controls(f).First(c => c.Name == "txWAV").Text, Set("txGIF", ""), Set("txWAV", wav), Press("Save")),
                Box("Confirmation", "Yes"),
                On("Change Animated Bootscreen", Press("Close")));
            // Answering No left StartupGif unchanged, as read in the step that ran right after the
            // box.
            Assert.Equal(@"\Windows\animated.gif", kept);
            // Use Default Animation put this sound path in the WAV box, which was read right after
            // the press.
            Assert.Equal(@"\Windows\BootUpHTC.wav", shown);
            // After the Yes, StartupGif is empty, while the picked sound is still copied to the
            // cache and saved.
            Assert.Equal("", Reg(Animation, "StartupGif"));
            Assert.Equal(Path.Combine(GlobalHelper.base_theme_cache_folder, "boot.wav"), Reg(Animation, "StartupWav"));
        }

        [Fact]
        public void PreviewWritesPageForGifAndOpensItWithWav()
        {
            string gif = MakeFile("boot.gif"), wav = MakeFile("boot.wav"), url = null, sound = null;
            Click("menu_ChangeAnimBS",
                On("Change Animated Bootscreen", Set("txGIF", gif), Set("txWAV", wav), Press("Preview")),
                On("Preview", f => url = ((AnimatedBootscreenPreview)f).url, f => sound = ((AnimatedBootscreenPreview)f).wav_file, Press("Close")),
                On("Change Animated Bootscreen", Press("Close")));
            // Preview points the form's url at temp.htm in the root and passes the WAV path as the
            // sound, which is checked through the form's public fields.
            Assert.Equal(@"\temp.htm", url);
            Assert.Equal(wav, sound);
            // The page written for the preview holds an img tag whose source is the GIF path.
            Assert.Contains("<img src='" + gif + "'", File.ReadAllText("/temp.htm"));
        }

        [Fact]
        public void ChangeMicrosoftBootscreenRefusesEmptyBoxThenCopiesPickedPng()
        {
            // games.png is one of the files copied in from the sample device tree.
            string png = Path.Combine(Root, "games.png");
            Click("menu_ChangeMSBS",
                On("Change Microsoft Bootscreen", Press("Save")),
                Box("PNG File Missing", "OK"),
                On("Change Microsoft Bootscreen", Press("...")),
                On("Select PNG Files", Pick(png)),
                On("Change Microsoft Bootscreen", Press("Save"), Press("Close")));
            // Byte equality shows the second Save copied the picked PNG over the boot image; the
            // first Save stopped at the missing-file box.
            Assert.Equal(File.ReadAllBytes(png), File.ReadAllBytes("/Windows/welcomehead.192.png"));
        }
    }
}
