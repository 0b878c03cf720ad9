// Stand-ins for the device shell (Gambit.Runtime): its icons, the start menu's refresh and the
// device's reset. Only the members that the program calls are here.
using System;
using System.Drawing;

namespace Gambit.Runtime
{
    public class ShellIconCache
    {
        public enum IconSize { Small }

        public Size Imagesize = new Size(16, 16);

        public ShellIconCache(IconSize size)
        {
        }

        /// <summary>A blank icon of Imagesize for any path, also for one that does not exist.</summary>
        public Icon GetIcon(string path)
        {
            using (Bitmap bitmap = new Bitmap(Imagesize.Width, Imagesize.Height))
            {
                return Icon.FromHandle(bitmap.GetHicon());
            }
        }
    }
}

namespace Gambit.Runtime.InteropServices
{
    public static class SystemFunctions
    {
        public static void RefreshStartMenu()
        {
            Console.WriteLine("The start menu was told to refresh.");
        }
    }

    public static class PowerManager
    {
        public static void ResetPocketPC()
        {
            Console.WriteLine("The device would reset now.");
        }
    }
}
