using System;
using System.IO;

namespace IconChanger
{
    /// <summary>
    /// Settings and state shared by the main window and its dialogs.
    /// </summary>
    public static class GlobalHelper
    {
        public static bool DEBUG = false;
        /// <summary>
        /// The start menu's key under HKEY_LOCAL_MACHINE.
        /// </summary>
        public static string base_key = @"Security\Shell\startinfo\start";
        /// <summary>
        /// The Start Menu and Programs folders; MainWindow sets both at start.
        /// </summary>
        public static string base_folder = string.Empty;
        public static string Programs_folder = string.Empty;
        /// <summary>
        /// Themes are kept under My Documents, where Browse finds their .ictp files.
        /// </summary>
        public static string base_theme_folder = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "IconChanger"), "Themes");
        public static string base_theme_cache_folder = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"IconChanger\Cache")).FullName;
        /// <summary>
        /// The registry key of the list shown, rebuilt after each change.
        /// </summary>
        public static string _last_browsed_path = string.Empty;
        public static bool _show_garbage_icons = false;
    }
}
