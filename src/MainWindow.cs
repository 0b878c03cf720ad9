/*
 * Shows the device's Start menu as an icon list and lets the user change, remove, sort and manage
 * the icons of its entries. Entries are read from registry subkeys under
 * Security\Shell\startinfo\start in HKLM, and each one is matched to a file or folder under the
 * Start menu or Programs folder. Registry lists are built on the first activation and again after
 * every menu action that changes something. Each item's TagProperties records its registry path,
 * file path, rank and icon path. The shared image cache (_imagedict plus imageList1) gives each
 * image key one slot, and keys ending in ".org" hold the shell's own icon for an entry. Edits are
 * written back as Icon values in the registry, and the list is then rebuilt from there.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using JWMD.Registry;
using Gambit.Runtime;
using Gambit.Runtime.InteropServices;
using JWMDPictureBrowserControl;
using ExceptionBox;

using IconChanger.Properties;

namespace IconChanger
{
    /// <summary>
    /// Main form of the tool. All menu items send their clicks to one dispatcher, and the
    /// navigation and icon state lives in the fields below and in GlobalHelper.
    /// </summary>
    public class MainWindow : Form
    {
        #region designer fields
        private MainMenu mainMenu1;
        private ListView lvLists;
        private ImageList imageList1;
        private MenuItem main_menu;
        private MenuItem menu_CreateFolder;
        private MenuItem menu_Exit;
        private ContextMenu contextMenu1;
        private MenuItem menu_ChangeIcon;
        private MenuItem menu_RemoveIcon;
        private MenuItem menuItem2;
        private MenuItem menu_SelectionOptions;
        private MenuItem menu_DeleteFolder;
        private MenuItem menu_RenameFolder;
        private MenuItem menuItem1;
        private MenuItem menu_About;
        private MenuItem menu_RefreshStartMenu;
        private MenuItem menuItem5;
        private MenuItem menu_ResetDevice;
        private MenuItem menuItem3;
        private MenuItem menu_ShowDefaultIcon;
        private MenuItem menu_HideDefaultIcon;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private MenuItem menu_Theme;
        private MenuItem menu_SaveTheme;
        private MenuItem menu_LoadTheme;
        private MenuItem menuItem7;
        private MenuItem menu_RefreshList;
        private MenuItem menuItem9;
        private MenuItem menu_BonusFeatures;
        private MenuItem menu_ChangeAnimBS;
        private MenuItem menu_ChangeMSBS;
        private MenuItem menu_tools;
        private MenuItem menu_Arrange;
        private MenuItem menu_FixMissing;
        private MenuItem menuItem8;
        private MenuItem menu_ShowGarbageIcon;
        private MenuItem menu_ShowDefaultProgramIcons;
        private MenuItem menu_Views;
        private MenuItem menuItem4;
        private MenuItem menu_HTCSense_ClearIconCache;
        #endregion
        #region private member fields
        /// <summary>
        /// Designer component container; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Maps an image key (a file path, a path plus ".org", or a resource name such as
        /// "paint_file") to its index in imageList1. Images are only ever added to imageList1 here,
        /// so a stored index stays valid for the form's lifetime.
        /// </summary>
        private Dictionary<string, int> _imagedict = new Dictionary<string, int>();
        /// <summary>
        /// Source of the shell's own small icons for files and folders; its size also sets
        /// imageList1's image size.
        /// </summary>
        private ShellIconCache shellicon = new ShellIconCache(ShellIconCache.IconSize.Small);
        /// <summary>
        /// One picture browser instance, reused on every Change Icon request.
        /// </summary>
        private PictureBrowser _pictDlg = new PictureBrowser();
        /// <summary>
        /// Folder the picture browser opens in. It starts at the device root and is moved to the
        /// folder of the last accepted image.
        /// </summary>
        private string _last_browsed_path_in_pictdlg = @"\";
        /// <summary>
        /// Parent folder of the last entry handled by BuildListFromRegistry. CreateFolder uses it
        /// as the place to create a new folder.
        /// </summary>
        private string _last_local_path = string.Empty;
        /// <summary>
        /// Item picked by the last non-empty selection. When the selection becomes empty, it keeps
        /// the previous item.
        /// </summary>
        private ListViewItem selItem = null;
        /// <summary>
        /// Counts first activation so that the initial list is built only once.
        /// </summary>
        private int activate = 0;
        #endregion
        #region designer routines
        /// <summary>
        /// Standard form disposal; the designer container is released only on an explicit dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the menu tree (main menu with Menu and Exit, plus an item context menu with icon
        /// and selection options), the two-column list view that fills the form, and the 16x16
        /// image list. The image size is replaced later in InitializeControls.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new MainMenu();
            this.main_menu = new MenuItem();
            this.menu_RefreshList = new MenuItem();
            this.menu_RefreshStartMenu = new MenuItem();
            this.menuItem9 = new MenuItem();
            this.menu_Theme = new MenuItem();
            this.menu_SaveTheme = new MenuItem();
            this.menu_LoadTheme = new MenuItem();
            this.menu_BonusFeatures = new MenuItem();
            this.menu_ChangeAnimBS = new MenuItem();
            this.menu_ChangeMSBS = new MenuItem();
            this.menuItem7 = new MenuItem();
            this.menu_CreateFolder = new MenuItem();
            this.menu_tools = new MenuItem();
            this.menu_Arrange = new MenuItem();
            this.menu_FixMissing = new MenuItem();
            this.menuItem4 = new MenuItem();
            this.menu_HTCSense_ClearIconCache = new MenuItem();
            this.menu_Views = new MenuItem();
            this.menuItem8 = new MenuItem();
            this.menu_ShowGarbageIcon = new MenuItem();
            this.menu_ShowDefaultProgramIcons = new MenuItem();
            this.menuItem1 = new MenuItem();
            this.menu_ResetDevice = new MenuItem();
            this.menuItem5 = new MenuItem();
            this.menu_About = new MenuItem();
            this.menu_Exit = new MenuItem();
            this.lvLists = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.contextMenu1 = new ContextMenu();
            this.menu_ChangeIcon = new MenuItem();
            this.menu_RemoveIcon = new MenuItem();
            this.menuItem2 = new MenuItem();
            this.menu_SelectionOptions = new MenuItem();
            this.menu_DeleteFolder = new MenuItem();
            this.menu_RenameFolder = new MenuItem();
            this.menuItem3 = new MenuItem();
            this.menu_ShowDefaultIcon = new MenuItem();
            this.menu_HideDefaultIcon = new MenuItem();
            this.imageList1 = new ImageList();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.main_menu);
            this.mainMenu1.MenuItems.Add(this.menu_Exit);
            // 
            // main_menu
            // 
            this.main_menu.MenuItems.Add(this.menu_RefreshList);
            this.main_menu.MenuItems.Add(this.menu_RefreshStartMenu);
            this.main_menu.MenuItems.Add(this.menuItem9);
            this.main_menu.MenuItems.Add(this.menu_Theme);
            this.main_menu.MenuItems.Add(this.menu_BonusFeatures);
            this.main_menu.MenuItems.Add(this.menuItem7);
            this.main_menu.MenuItems.Add(this.menu_CreateFolder);
            this.main_menu.MenuItems.Add(this.menu_tools);
            this.main_menu.MenuItems.Add(this.menu_Views);
            this.main_menu.MenuItems.Add(this.menuItem1);
            this.main_menu.MenuItems.Add(this.menu_ResetDevice);
            this.main_menu.MenuItems.Add(this.menuItem5);
            this.main_menu.MenuItems.Add(this.menu_About);
            this.main_menu.Text = "Menu";
            // 
            // menu_RefreshList
            // 
            this.menu_RefreshList.Text = "Refresh List";
            // 
            // menu_RefreshStartMenu
            // 
            this.menu_RefreshStartMenu.Text = "Refresh Start Menu";
            // 
            // menuItem9
            // 
            this.menuItem9.Text = "-";
            // 
            // menu_Theme
            // 
            this.menu_Theme.MenuItems.Add(this.menu_SaveTheme);
            this.menu_Theme.MenuItems.Add(this.menu_LoadTheme);
            this.menu_Theme.Text = "Theme";
            // 
            // menu_SaveTheme
            // 
            this.menu_SaveTheme.Text = "Save";
            // 
            // menu_LoadTheme
            // 
            this.menu_LoadTheme.Text = "Load";
            // 
            // menu_BonusFeatures
            // 
            this.menu_BonusFeatures.MenuItems.Add(this.menu_ChangeAnimBS);
            this.menu_BonusFeatures.MenuItems.Add(this.menu_ChangeMSBS);
            this.menu_BonusFeatures.Text = "Bonus Features";
            // 
            // menu_ChangeAnimBS
            // 
            this.menu_ChangeAnimBS.Text = "Change Animated Bootscreen";
            // 
            // menu_ChangeMSBS
            // 
            this.menu_ChangeMSBS.Text = "Change Microsoft Bootscreen";
            // 
            // menuItem7
            // 
            this.menuItem7.Text = "-";
            // 
            // menu_CreateFolder
            // 
            this.menu_CreateFolder.Text = "Create New Folder";
            // 
            // menu_tools
            // 
            this.menu_tools.MenuItems.Add(this.menu_Arrange);
            this.menu_tools.MenuItems.Add(this.menu_FixMissing);
            this.menu_tools.MenuItems.Add(this.menuItem4);
            this.menu_tools.Text = "Tools";
            // 
            // menu_Arrange
            // 
            this.menu_Arrange.Text = "Sort Current Items";
            // 
            // menu_FixMissing
            // 
            this.menu_FixMissing.Text = "Scan unregistered shorcuts";
            // 
            // menuItem4
            // 
            this.menuItem4.MenuItems.Add(this.menu_HTCSense_ClearIconCache);
            this.menuItem4.Text = "HTC Sense Tools";
            // 
            // menu_HTCSense_ClearIconCache
            // 
            this.menu_HTCSense_ClearIconCache.Text = "Clear Icon Cache";
            // 
            // menu_Views
            // 
            this.menu_Views.MenuItems.Add(this.menuItem8);
            this.menu_Views.MenuItems.Add(this.menu_ShowDefaultProgramIcons);
            this.menu_Views.Text = "Views";
            // 
            // menuItem8
            // 
            this.menuItem8.MenuItems.Add(this.menu_ShowGarbageIcon);
            this.menuItem8.Text = "CookedROM";
            // 
            // menu_ShowGarbageIcon
            // 
            this.menu_ShowGarbageIcon.Text = "Show Garbage Icons";
            // 
            // menu_ShowDefaultProgramIcons
            // 
            this.menu_ShowDefaultProgramIcons.Text = "Show Default Program Icons";
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "-";
            // 
            // menu_ResetDevice
            // 
            this.menu_ResetDevice.Text = "Reset Device";
            // 
            // menuItem5
            // 
            this.menuItem5.Text = "-";
            // 
            // menu_About
            // 
            this.menu_About.Text = "About";
            // 
            // menu_Exit
            // 
            this.menu_Exit.Text = "Exit";
            // 
            // lvLists
            // 
            this.lvLists.Activation = ItemActivation.OneClick;
            this.lvLists.Columns.Add(this.columnHeader1);
            this.lvLists.Columns.Add(this.columnHeader2);
            this.lvLists.ContextMenu = this.contextMenu1;
            this.lvLists.Dock = DockStyle.Fill;
            this.lvLists.Location = new Point(0, 0);
            this.lvLists.Name = "lvLists";
            this.lvLists.Size = new Size(240, 268);
            this.lvLists.TabIndex = 0;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Name";
            this.columnHeader1.Width = 60;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Rank";
            this.columnHeader2.Width = 60;
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.Add(this.menu_ChangeIcon);
            this.contextMenu1.MenuItems.Add(this.menu_RemoveIcon);
            this.contextMenu1.MenuItems.Add(this.menuItem2);
            this.contextMenu1.MenuItems.Add(this.menu_SelectionOptions);
            // 
            // menu_ChangeIcon
            // 
            this.menu_ChangeIcon.Text = "Change Icon";
            // 
            // menu_RemoveIcon
            // 
            this.menu_RemoveIcon.Text = "Remove Icon";
            // 
            // menuItem2
            // 
            this.menuItem2.Text = "-";
            // 
            // menu_SelectionOptions
            // 
            this.menu_SelectionOptions.MenuItems.Add(this.menu_DeleteFolder);
            this.menu_SelectionOptions.MenuItems.Add(this.menu_RenameFolder);
            this.menu_SelectionOptions.MenuItems.Add(this.menuItem3);
            this.menu_SelectionOptions.MenuItems.Add(this.menu_ShowDefaultIcon);
            this.menu_SelectionOptions.MenuItems.Add(this.menu_HideDefaultIcon);
            this.menu_SelectionOptions.Text = "Selection Options";
            // 
            // menu_DeleteFolder
            // 
            this.menu_DeleteFolder.Text = "Delete";
            // 
            // menu_RenameFolder
            // 
            this.menu_RenameFolder.Text = "Rename";
            // 
            // menuItem3
            // 
            this.menuItem3.Text = "-";
            // 
            // menu_ShowDefaultIcon
            // 
            this.menu_ShowDefaultIcon.Text = "Show Default Icon";
            // 
            // menu_HideDefaultIcon
            // 
            this.menu_HideDefaultIcon.Text = "Hide Default Icon";
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new Size(16, 16);
            // 
            // MainWindow
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new Size(240, 268);
            this.Controls.Add(this.lvLists);
            this.Menu = this.mainMenu1;
            this.Name = "MainWindow";
            this.Text = "JWMD IconChanger v1.0 for WM6.5";
            this.ResumeLayout(false);
        }
        #endregion
        #region constructor and startup routines
        /// <summary>
        /// Order matters: the controls must exist before InitializeControls sets up paths and
        /// images, and handlers are wired last.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            InitializeControls();
            InitializeControlEvents();
        }
        private void InitializeControls()
        {
            // Both folder paths must be set before the first list build, because entry paths are
            // mapped onto them. Where the platform names no Programs folder (""), the folder the
            // program is started in stands for it; a rooted path is kept as it is.
            GlobalHelper.Programs_folder = Path.Combine(Environment.CurrentDirectory, Environment.GetFolderPath(Environment.SpecialFolder.Programs));
            GlobalHelper.base_folder = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu);

            // set image list
            imageList1.ImageSize = shellicon.Imagesize;
            // Every item image comes from imageList1, so the list view shows it in large-icon
            // view. The image list size was set to the shell icon size just above, so custom
            // images and shell icons are drawn at one size.
            lvLists.LargeImageList = imageList1;
            lvLists.View = View.LargeIcon;

            // remove the Theme Menu
            main_menu.MenuItems.Remove(this.menu_Theme);

            // With the DEBUG flag on, the Bonus Features, Views and Theme menus stay visible but
            // cannot be clicked.
            if (GlobalHelper.DEBUG)
            {
                menu_BonusFeatures.Enabled = false;
                menu_Views.Enabled = false;
                menu_Theme.Enabled = false;
            }

            // Runs before the first list build, which waits for the first Activated event, so the
            // Today entry is already in the registry when the start key is listed.
            InstallTodayIcon();
        }
        /// <summary>
        /// Every menu item goes to the single Menu_Click dispatcher, which branches on the sender.
        /// Theme items stay wired even though the Theme menu is taken off the main menu.
        /// </summary>
        private void InitializeControlEvents()
        {
            this.Activated += new EventHandler(MainWindow_Activated);

            lvLists.ItemActivate += new EventHandler(lvLists_ItemActivate);
            lvLists.SelectedIndexChanged += new EventHandler(lvLists_SelectedIndexChanged);

            menu_ChangeIcon.Click += new EventHandler(Menu_Click);
            menu_RemoveIcon.Click += new EventHandler(Menu_Click);
            menu_Exit.Click += new EventHandler(Menu_Click);

            menu_CreateFolder.Click += new EventHandler(Menu_Click);
            menu_RenameFolder.Click += new EventHandler(Menu_Click);
            menu_DeleteFolder.Click += new EventHandler(Menu_Click);

            menu_About.Click += new EventHandler(Menu_Click);
            menu_RefreshStartMenu.Click += new EventHandler(Menu_Click);
            menu_ResetDevice.Click += new EventHandler(Menu_Click);
            menu_Arrange.Click += new EventHandler(Menu_Click);
            menu_ShowDefaultIcon.Click += new EventHandler(Menu_Click);
            menu_HideDefaultIcon.Click += new EventHandler(Menu_Click);

            menu_SaveTheme.Click += new EventHandler(Menu_Click);
            menu_LoadTheme.Click += new EventHandler(Menu_Click);

            menu_RefreshList.Click += new EventHandler(Menu_Click);

            menu_FixMissing.Click += new EventHandler(Menu_Click);

            menu_ChangeAnimBS.Click += new EventHandler(Menu_Click);
            menu_ChangeMSBS.Click += new EventHandler(Menu_Click);

            menu_ShowGarbageIcon.Click += new EventHandler(Menu_Click);
            menu_ShowDefaultProgramIcons.Click += new EventHandler(Menu_Click);

            menu_HTCSense_ClearIconCache.Click += new EventHandler(Menu_Click);
        }
        /// <summary>
        /// Activated fires each time the form becomes active again, for example after any dialog
        /// closes. The counter limits the initial build to the first activation, so returning from
        /// a dialog does not reset the current folder.
        /// </summary>
        private void MainWindow_Activated(object sender, EventArgs e) 
        {
            if (activate == 0)
            {
                activate++;
                BuildListFromRegistry(@"Security\Shell\startinfo\start");
            }
        }
        #endregion
        #region build list from registry or from file io
        /// <summary>
        /// Adds image to imagelist and returns the image index in the imagelist
        /// </summary>
        /// <param name="key">image tag key</param>
        /// <returns></returns>
        private int AddIconToList(string key)
        {
            // Returns 0 when loading fails, so the item then shows whatever image is in slot 0.
            int index = 0;
            try
            {
                // The key is both the cache key and the file loaded. A repeat call with the same
                // path reuses the slot and does not reload the file, so a changed file on disk
                // keeps its old image until the form restarts.
                if (!_imagedict.ContainsKey(key))
                {
                    // new Bitmap(key) throws for a missing or unreadable file. The catch below
                    // reports it, and index stays 0. Calling with a resource key such as
                    // "paint_file" works only after the two-argument overload has cached it.
                    imageList1.Images.Add(new Bitmap(key));
                    _imagedict.Add(key, imageList1.Images.Count - 1);
                    index = imageList1.Images.Count - 1;
                }
                else
                {
                    index = _imagedict[key];
                }
            }
            catch (Exception E)
            {
                using (ExceptionBox.Window eb = new ExceptionBox.Window("Error Occured", ExceptionIcons.Error, "AddIconToList(string key) - An unknown error occured while loading the icon '" + key + "'", E))
                {
                    eb.ShowDialog();
                }
            }
            return index;
        }
        /// <summary>
        /// Adds image to imagelist and returns the image index in the imagelist
        /// </summary>
        /// <param name="key">image tag key</param>
        /// <param name="img">the image</param>
        /// <returns></returns>
        private int AddIconToList(string key, Image img)
        {
            // Same cache rule as the path overload, but the image is supplied. Its first use
            // decides what the key shows, and later calls with the same key ignore img.
            int index = 0;
            try
            {
                if (!_imagedict.ContainsKey(key))
                {
                    imageList1.Images.Add(img);
                    _imagedict.Add(key, imageList1.Images.Count - 1);
                    index = imageList1.Images.Count - 1;
                }
                else
                {
                    index = _imagedict[key];
                }
            }
            catch (Exception E)
            {
                using (ExceptionBox.Window eb = new ExceptionBox.Window("Error Occured", ExceptionIcons.Error, "AddIconToList(string key, Image img) - An unknown error occured while loading the icon '" + key + "'", E))
                {
                    eb.ShowDialog();
                }
            }
            return index;
        }
        /// <summary>
        /// Adds image to imagelist and returns the image index in the imagelist
        /// </summary>
        /// <param name="key">image tag key</param>
        /// <param name="ico">the icon image</param>
        /// <returns></returns>
        private int AddIconToList(string key, Icon ico)
        {
            // Icon variant used for the shell's own icons, stored under keys ending in ".org".
            int index = 0;
            try
            {
                if (!_imagedict.ContainsKey(key))
                {
                    imageList1.Images.Add(ico);
                    _imagedict.Add(key, imageList1.Images.Count - 1);
                    index = imageList1.Images.Count - 1;
                }
                else
                {
                    index = _imagedict[key];
                }
            }
            catch (Exception E)
            {
                using (ExceptionBox.Window eb = new ExceptionBox.Window("Error Occured", ExceptionIcons.Error, "AddIconToList(string key, Icon ico) - An unknown error occured while loading the icon '" + key + "'", E))
                {
                    eb.ShowDialog();
                }
            }
            return index;
        }
        /// <summary>
        /// Creates a ListView
        /// </summary>
        /// <param name="key">The registry key path</param>
        private void BuildListFromRegistry(string key)
        {
            // Rebuilds the list for one registry key under HKLM. The ".." item goes first, and the
            // subkeys follow, mapped to files, filtered, given icons and ranks, then sorted. Items
            // are cleared before BeginUpdate, so the empty list may repaint once.
            lvLists.Items.Clear();
            lvLists.BeginUpdate();

            // Records the current key so that every later action can rebuild this same view
            // through GlobalHelper._last_browsed_path.
            GlobalHelper._last_browsed_path = key;

            // sets the back_to_parent button image index
            if (key != GlobalHelper.base_key)
            {
                // The ".." item carries the parent key as Fullpath and is marked as a folder, so
                // activating it goes back up through BuildListFromRegistry.
                ListViewItem liv = new ListViewItem("..");
                liv.ImageIndex = AddIconToList(@"back_to_parent_folder", Resources.back_to_parent_folder);

                TagProperties tp = new TagProperties();
                tp.Basepath = string.Empty;

                // get parent folder: the key up to its last "\". For key
                // Security\Shell\startinfo\start\Games the ".." entry gets Fullpath
                // Security\Shell\startinfo\start.
                tp.Fullpath = key.Substring(0, key.LastIndexOf(@"\"));

                tp.isRegistry = true;
                tp.isFolder = true;
                liv.Tag = tp;
                lvLists.Items.Add(liv);
            }

            // Holds the wrapped items until they are sorted.
            ArrayList arr_list = new ArrayList();

            // Each returned value is used below as a subkey path relative to HKLM, not just a
            // name.
            ArrayList list = JWMD.Registry.IO.GetSubKeys(JWMD.Registry.IO.RegistryRoots.HKLM, key);
            foreach (string val in list)
            {
                // Path.Combine puts a separator between the root name and the relative key:
                // Security\Shell\startinfo\start\Games becomes
                // HKEY_LOCAL_MACHINE\Security\Shell\startinfo\start\Games, the form the IO value
                // calls expect.
                string regSubKey = Path.Combine(@"HKEY_LOCAL_MACHINE", val); 
                string regicon = string.Empty;

                TagProperties tp = new TagProperties();
                tp.isRegistry = true;
                tp.Fullpath = val;

                // Basepath keeps its leading backslash, for example \Settings\cplmain.cpl,9 when
                // base_key is Security\Shell\startinfo\start. ChangeIcon and RemoveIcon add it to
                // that start key.
                tp.Basepath = val.Replace(GlobalHelper.base_key, string.Empty);

                // Entries under \Settings are control-panel entries. Their names map to the Start
                // menu folder and not to Programs, and whether one is a folder comes from the
                // registry.
                if (tp.Basepath.ToLower().StartsWith(@"\settings"))
                {
                    tp.isSettingsFolder = true;
                }
                else
                {
                    tp.isSettingsFolder = false;
                }

                // String basepath for File IO
                string file_io_basepath = val.Replace(GlobalHelper.base_key + @"\", String.Empty);

                if (tp.isSettingsFolder)
                {
                    tp.FileFolderPath = Path.Combine(
                            GlobalHelper.base_folder,
                            file_io_basepath
                       );
                }
                else
                {
                    tp.FileFolderPath = Path.Combine(
                            GlobalHelper.Programs_folder,
                            file_io_basepath
                       );
                }

                // The parent of the entry's file path, for example the Games folder for
                // Programs\Games\Solitaire. Each subkey overwrites _last_local_path, so after the
                // loop it is the parent of the last entry processed. An empty key leaves the
                // earlier value in place.
                DirectoryInfo dir = new DirectoryInfo(tp.FileFolderPath);
                dir = dir.Parent;
                _last_local_path = dir.FullName;

                if (tp.isSettingsFolder)
                {
                    // check if a folder is a group folder in default settings folder
                    string grpval = string.Empty;

                    // Reading Group only when the name exists avoids an exception for entries that
                    // have no Group value. Only the string "1" marks a folder. A missing value or
                    // any other value means an applet.
                    if (
                        IO.IsNameExists(regSubKey, "Group")
                    )
                    {
                        // Found
                        grpval = IO.GetRegValue(regSubKey, "Group").ToString();
                    }

                    if (grpval == "1")
                    {
                        tp.isFolder = true;
                    }
                    else
                    {
                        tp.isFolder = false;
                    }
                }
                else
                {
                    // check for folders
                    if (Directory.Exists(tp.FileFolderPath))
                    {
                        tp.isFolder = true;
                    }
                    else
                    {
                        tp.isFolder = false;
                    }
                }
                
                // filter excluded objects
                if(!GlobalHelper._show_garbage_icons)
                {
                    if(!tp.isSettingsFolder)
                    {
                        if(tp.isFolder)
                        {
                            if(!Directory.Exists(tp.FileFolderPath))
                            {
                                // skip this entry
                                continue;
                            }
                        }
                        else
                        {
                            if (!tp.FileFolderPath.EndsWith("Today") && !File.Exists(tp.FileFolderPath))
                            {
                                // skip this entry
                                continue;
                            }
                        }
                    }
                }

                // find the icon
                try
                {
                    // A missing Icon value makes GetRegValue or ToString throw, and the entry then
                    // gets the empty path and the placeholder image.
                    regicon = IO.GetRegValue(regSubKey, "Icon").ToString();
                }
                catch (Exception)
                {
                    regicon = string.Empty;
                }

                // Find the Rank
                try
                {
                    tp.Rank = IO.GetRegValue(regSubKey, "Rank").ToString();
                }
                catch (Exception)
                {
                    // Entries without a Rank value get "400000", the same rank InstallTodayIcon
                    // writes for the Today entry.
                    tp.Rank = "400000";
                }

                // Find Menu Name for Local Items
                string menuname = string.Empty;
                
                // Program entries are labelled with the last part of the key name. Settings
                // applets are given a readable label by GetAppletName, and an unknown applet name
                // gives an empty label.
                if (!tp.isSettingsFolder)
                {
                    menuname = Path.GetFileName(val);
                }
                else
                {
                    if (!tp.isFolder)
                    {
                        menuname = GetAppletName(Path.GetFileName(val));
                    }
                    else
                    {
                        menuname = Path.GetFileName(val);
                    }
                }

                ListViewItem lv = new ListViewItem(menuname);

                // get the icon
                if (File.Exists(regicon))
                {
                    tp.Imagepath = regicon;

                    lv.ImageIndex = AddIconToList(regicon);
                }
                else
                {
                    lv.ImageIndex = AddIconToList(@"paint_file", Resources.paint_file);
                }

                #region Get original Thumbnail
                // The shell's icon for the entry is only cached here, under its path plus ".org",
                // and not assigned. The Show Default Icon actions look it up by that key later.
                Icon ico = shellicon.GetIcon(tp.FileFolderPath);
                AddIconToList(tp.FileFolderPath + ".org", ico);
                #endregion

                lv.SubItems.Add(tp.Rank);
                lv.Tag = tp;

                arr_list.Add(new SortWrapper(lv, 1));
            }

            // The whole list is sorted with SortWrapper's comparer, so the view shows items in
            // that order and not in registry order. ".." was added to the list view before and is
            // not sorted.
            arr_list.Sort(0, arr_list.Count, new SortWrapper.SortComparer(false));

            for (int i = 0; i < arr_list.Count; i++)
            {
                ListViewItem lv = ((SortWrapper)arr_list[i]).sortItem;

                lvLists.Items.Add(lv);
            }

            lvLists.EndUpdate();
        }
        /// <summary>
        /// Creates a ListView
        /// </summary>
        /// <param name="path">The folder path</param>
        private void BuildListFromFileIO(string path)
        {
            
            lvLists.Items.Clear();
            lvLists.BeginUpdate();

            string regicon = string.Empty;

            DirectoryInfo dir = new DirectoryInfo(path);

            GlobalHelper._last_browsed_path = path;

            ArrayList arr_list = new ArrayList();

            menu_SelectionOptions.Enabled = true;
            // A file-system view turns the folder editing commands back on.
            menu_CreateFolder.Enabled = true;
            menu_Arrange.Enabled = true;

            // sets the back_to_parent button image index
            if (path != GlobalHelper.base_folder)
            {
                dir = dir.Parent;

                ListViewItem liv = new ListViewItem("..");
                liv.ImageIndex = AddIconToList(@"back_to_parent_folder", Resources.back_to_parent_folder);

                TagProperties tp = new TagProperties();

                tp.Fullpath = dir.FullName;
                tp.Basepath = string.Empty;
                liv.Tag = tp;

                liv.SubItems.Add("0");

                lvLists.Items.Add(liv);
            }

            // Save the child folders


            string[] arr = Directory.GetDirectories(path);

            for (int i = 0; i < arr.Length; i++)
            {
                string file = arr[i];

                ListViewItem lv = new ListViewItem(Path.GetFileNameWithoutExtension(file));

                TagProperties tp = new TagProperties();
                tp.isFolder = true;

                string tagpath = string.Empty;

                // get icon
                try
                {
                    // Both base_folder and any \Programs part are removed to build the registry
                    // suffix. If base_folder is \Windows\Start Menu and path is \Windows\Start
                    // Menu\Programs\Games, folder Cards gives tagpath \Games\Cards.
                    tagpath = path.Replace(GlobalHelper.base_folder, string.Empty).Replace(@"\Programs", string.Empty) + @"\" + Path.GetFileNameWithoutExtension(file);
                    regicon = IO.GetRegValue(@"HKEY_LOCAL_MACHINE\Security\Shell\startinfo\start" + tagpath, "Icon").ToString();

                    lv.ImageIndex = AddIconToList(regicon);
                }
                catch (Exception)
                {
                    lv.ImageIndex = AddIconToList(@"paint_file", Resources.paint_file);
                    regicon = string.Empty;
                }

                #region Get original Thumbnail
                // As in the registry build, the shell's folder icon is cached under the folder
                // path plus ".org" for the default-icon views.
                Icon ico = shellicon.GetIcon(file);
                AddIconToList(file + ".org", ico);
                #endregion


                // get rank
                try
                {
                    tp.Rank = IO.GetRegValue(@"HKEY_LOCAL_MACHINE\Security\Shell\startinfo\start" + tagpath, "Rank").ToString();
                }
                catch (Exception)
                {
                    tp.Rank = "400000";
                }



                // Only the Settings folder directly under base_folder is redirected to its
                // registry key, because its entries are read from the registry and not from disk.
                if (file != Path.Combine(GlobalHelper.base_folder, @"Settings"))
                {
                    tp.isRegistry = false;
                    tp.Fullpath = file;
                }
                else
                {
                    tp.isRegistry = true;
                    tp.Fullpath = @"Security\Shell\startinfo\start\Settings";
                }

                // Basepath has the same relative registry form as in BuildListFromRegistry, so the
                // icon commands can write to either kind of item.
                tp.Basepath = tagpath;
                lv.SubItems.Add(tp.Rank);
                lv.Tag = tp;

                arr_list.Add(new SortWrapper(lv, 1));

            }

            // Save Child Files

            arr = Directory.GetFiles(path);

            for (int i = 0; i < arr.Length; i++)
            {
                string file = arr[i];
                FileInfo finfo = new FileInfo(file);

                if (finfo.Attributes == FileAttributes.Hidden)
                    continue;

                ListViewItem lv = new ListViewItem(Path.GetFileName(file));

                TagProperties tp = new TagProperties();
                tp.isRegistry = false;

                string tagpath = string.Empty;

                // get icon
                try
                {
                    // Files keep their extension in the registry suffix, for example
                    // \Games\Solitaire.lnk, while folders above drop it.
                    tagpath = path.Replace(GlobalHelper.base_folder, string.Empty).Replace(@"\Programs", string.Empty) + @"\" + Path.GetFileName(file);
                    regicon = IO.GetRegValue(@"HKEY_LOCAL_MACHINE\Security\Shell\startinfo\start" + tagpath, "icon").ToString();

                    lv.ImageIndex = AddIconToList(regicon);
                }
                catch (Exception)
                {
                    lv.ImageIndex = AddIconToList(@"paint_file", Resources.paint_file);
                    regicon = string.Empty;
                }

                #region Get original Thumbnail
                Icon ico = shellicon.GetIcon(file);
                AddIconToList(file + ".org", ico);
                #endregion

                // get rank
                try
                {
                    tp.Rank = IO.GetRegValue(@"HKEY_LOCAL_MACHINE\Security\Shell\startinfo\start" + tagpath, "Rank").ToString();
                }
                catch (Exception)
                {
                    tp.Rank = "400000";
                }

                
                tp.Fullpath = file;
                tp.Basepath = tagpath;
                lv.SubItems.Add(tp.Rank);
                lv.Tag = tp;

                arr_list.Add(new SortWrapper(lv, 1));
            }

            

            arr_list.Sort(0, arr_list.Count, new SortWrapper.SortComparer(false));

            for (int i = 0; i < arr_list.Count; i++)
            {
                ListViewItem lv = ((SortWrapper)arr_list[i]).sortItem;

                lvLists.Items.Add(lv);
            }

            lvLists.EndUpdate();
        }
        #endregion
        #region special routines 
        /// <summary>
        /// Makes sure the start key has a Today entry, with Group 0 so it counts as an item and not
        /// a folder, a rank, and an icon path. If the key already exists, nothing is changed, so a
        /// user's edited Today icon is kept.
        /// </summary>
        private void InstallTodayIcon()
        {
            if (IO.IsKeyExists(IO.RegistryRoots.HKLM, @"Security\Shell\startinfo\start\Today"))
            {

            }
            else
            {
                
                IO.CreateKey(IO.RegistryRoots.HKLM, @"Security\Shell\startinfo\start", "Today");
                IO.SetRegValue(@"HKEY_LOCAL_MACHINE\Security\Shell\startinfo\start\Today", "Group", "0");
                IO.SetRegValue(@"HKEY_LOCAL_MACHINE\Security\Shell\startinfo\start\Today", "Rank", "400000");
                IO.SetRegValue(@"HKEY_LOCAL_MACHINE\Security\Shell\startinfo\start\Today", "Icon", @"\Windows\Start_Icon_Today.png");
                
            }
        }
        /// <summary>
        /// Deletes every *.bmg cache file in the ProgLauncher folder under application data and
        /// then offers a soft reset. The folder must exist, because Directory.GetFiles throws
        /// otherwise, and nothing here catches that.
        /// </summary>
        private void CleanHTCSenseIconCache()
        {
            DialogResult dr = MessageBox.Show("Are you sure you want to clean HTC Sense icon caches", "Clean Icon Cache", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

            if (dr == DialogResult.Yes)
            {
                string profile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                string caches_folder = Path.Combine(profile, "HTC\\ProgLauncher");

                string[] arr_caches = Directory.GetFiles(caches_folder, "*.bmg");

                for (int i = 0; i < arr_caches.Length; i++)
                {
                    string file = arr_caches[i];

                    if (File.Exists(file))
                    {
                        File.Delete(file);
                    }
                }

                // The reset goes through ResetDevice, which asks again and defaults to No.
                // Declining leaves the caches deleted but the device still running.
                MessageBox.Show("Your deveice has to be soft-reset");
                ResetDevice();
            }
        }
        /// <summary>
        /// Turns a Settings subkey name such as "cplmain.cpl,9" into a label; it returns "Sounds
        /// &amp; Notifications" for that name. Matching is case-insensitive because the name is
        /// lowercased first. Names not in the table give an empty string, and two labels (Task
        /// Manager, USB To PC) appear for two different names each.
        /// </summary>
        private string GetAppletName(string name)
        {
            string menu_name = string.Empty;

            switch (name.ToLower())
            {
                case @"cplmain.cpl,1":
                    menu_name = "Lock";
                    break;
                case @"cplmain.cpl,13":
                    menu_name = "Today";
                    break;
                case @"cplmain.cpl,16":
                    menu_name = "Clock & Alarms";
                    break;
                case @"cplmain.cpl,23":
                    menu_name = "Bluetooth";
                    break;
                case @"cplmain.cpl,26":
                    menu_name = "Comm Manager";
                    break;
                case @"cplmain.cpl,3":
                    menu_name = "Battery";
                    break;
                case @"cplmain.cpl,9":
                    menu_name = "Sounds & Notifications";
                    break;
                case @"myphonelauncher.cpl,0":
                    menu_name = "Microsoft My Phone";
                    break;
                case @"cplmain.cpl,8":
                    menu_name = "Input";
                    break;
                case @"cplmain.cpl,2":
                    menu_name = "Owner Information";
                    break;
                case @"cplmain.cpl,12":
                    menu_name = "Buttons";
                    break;
                case @"voicecommand_ppc.cpl,0":
                    menu_name = "Voice Command";
                    break;
                case @"cplmain.cpl,20":
                    menu_name = "Phone";
                    break;
                case @"mycpl.cpl,16":
                    menu_name = "Illumination";
                    break;
                case @"taskmanager.cpl,0":
                    menu_name = "Task Manager";
                    break;
                case @"xt9cpl.cpl,0":
                    menu_name = "XT9";
                    break;
                case @"cplmain.cpl,4":
                    menu_name = "Memory";
                    break;
                case @"cplmain.cpl,0":
                    menu_name = "Contrast";
                    break;
                case @"mycpl.cpl,2":
                    menu_name = "Key Lock";
                    break;
                case @"mycpl.cpl,4":
                    menu_name = "Clear Storage";
                    break;
                case @"mycpl.cpl,7":
                    menu_name = "Power";
                    break;
                case @"mycpl.cpl,5":
                    menu_name = "Device Information";
                    break;
                case @"mycpl.cpl,15":
                    menu_name = "Optical Joystick";
                    break;
                case @"mycpl.cpl,6":
                    menu_name = "Microphone AGC";
                    break;
                case @"cplmain.cpl,5":
                    menu_name = "About";
                    break;
                case @"cplmain.cpl,27":
                    menu_name = "Encryption";
                    break;
                case @"cplmain.cpl,25":
                    menu_name = "External GPS";
                    break;
                case @"cplmain.cpl,29":
                    menu_name = "Customer Feedback";
                    break;
                case @"historyui.cpl,0":
                    menu_name = "Managed Programs";
                    break;
                case @"cplmain.cpl,30":
                    menu_name = "Task Manager";
                    break;
                case @"cplmain.cpl,24":
                    menu_name = "Error Reporting";
                    break;
                case @"cplmain.cpl,7":
                    menu_name = "Screen";
                    break;
                case @"cplmain.cpl,6":
                    menu_name = "Brightness";
                    break;
                case @"cplmain.cpl,10":
                    menu_name = "Remote Programs";
                    break;
                case @"cplmain.cpl,22":
                    menu_name = "Certificates";
                    break;
                case @"cplmain.cpl,18":
                    menu_name = "Regional Settings";
                    break;
                case @"connectionsetup.cpl,0":
                    menu_name = "Connection Setup";
                    break;
                case @"cplmain.cpl,14":
                    menu_name = "Domain Enroll";
                    break;
                case @"mycpl.cpl,26":
                    menu_name = "Advance Network";
                    break;
                case @"mycpl.cpl,17":
                    menu_name = "USB To PC";
                    break;
                case @"mycpl.cpl,13":
                    menu_name = "Wireless LAN";
                    break;
                case @"cplmain.cpl,28":
                    menu_name = "USB To PC";
                    break;
                case @"cplmain.cpl,19":
                    menu_name = "Connections";
                    break;
                case @"cplmain.cpl,15":
                    menu_name = "Beam";
                    break;
                case @"cplmain.cpl,17":
                    menu_name = "Wi-Fi";
                    break;
            }

            return menu_name;
        }
        #endregion
        #region handle events

        /// <summary>
        /// Tracks the first selected item for the menu commands and removes the context menu while
        /// ".." is selected, so icon and folder commands cannot be run on it.
        /// </summary>
        private void lvLists_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListView.SelectedIndexCollection sics = lvLists.SelectedIndices;
            if (sics.Count > 0)
            {
                selItem = lvLists.Items[sics[0]];
                if (selItem.Text == "..")
                {
                    lvLists.ContextMenu = null;
                }
                else
                {
                    lvLists.ContextMenu = contextMenu1;
                }
            }
        }
        /// <summary>
        /// Activation is one click, set in the designer. It follows only items marked as folders,
        /// and always through the registry builder, so Fullpath must be a registry key path here.
        /// </summary>
        private void lvLists_ItemActivate(object sender, EventArgs e)
        {
            if (selItem != null)
            {
                TagProperties tp = (TagProperties)selItem.Tag;
                if (tp.isFolder)
                {
                    BuildListFromRegistry(tp.Fullpath);
                }
            }
        }
        
        /// <summary>
        /// Lets the user pick a PNG, checks that it loads, stores its path as the entry's Icon
        /// value, and rebuilds the current view.
        /// </summary>
        private void ChangeIcon()
        {
            if (selItem == null) return; 
                
            TagProperties tp = (TagProperties)selItem.Tag;
            
            try
            {
                // The filter is set to ".png" and the title names the entry being changed.
                _pictDlg.InitialDirectory = _last_browsed_path_in_pictdlg;
                _pictDlg.Filter = ".png";
                _pictDlg.Title = "Select image for \"" + selItem.Text + "\"";

                _pictDlg.ShowDialog();

                // An empty FileName is taken as a cancel. The view is still rebuilt below.
                if (_pictDlg.FileName != string.Empty)
                {
                    // load the image
                    try
                    {
                        // Loads the image once only to prove it can be decoded, then disposes it
                        // at once. The list build loads it again through AddIconToList.
                        new Bitmap(_pictDlg.FileName).Dispose();
                    }
                    catch (Exception)
                    {
                        // An image that cannot be loaded is not stored.
                        MessageBox.Show("Unable to handle the PNG image.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        return;
                    }

                    // DirectoryInfo on the file path gives the containing folder through Parent,
                    // so the next browse opens where this image was found.
                    DirectoryInfo dir = new DirectoryInfo(_pictDlg.FileName);

                    // Basepath starts with a backslash, so it is appended to the start key
                    // directly: Basepath \Games gives
                    // HKEY_LOCAL_MACHINE\Security\Shell\startinfo\start\Games.
                    string regkey = @"HKEY_LOCAL_MACHINE\Security\Shell\startinfo\start" + tp.Basepath;

                    IO.SetRegValue(regkey, "Icon", _pictDlg.FileName);
                    _last_browsed_path_in_pictdlg = dir.Parent.FullName;
                }

                BuildListFromRegistry(GlobalHelper._last_browsed_path);

            }
            catch (Exception E)
            {
                using (ExceptionBox.Window eb = new ExceptionBox.Window("ERROR", ExceptionIcons.Error, "An error occured while changing the icon for '" + tp.Basepath + "'", E))
                {
                    eb.ShowDialog();
                }
            }
        }
        /// <summary>
        /// Writes an empty Icon value instead of deleting it. On rebuild, File.Exists of the empty
        /// path is false, so the entry shows the placeholder image.
        /// </summary>
        private void RemoveIcon()
        {
            if (selItem == null) return; 
                
            TagProperties tp = (TagProperties)selItem.Tag;
            
            try
            {
                string regkey = @"HKEY_LOCAL_MACHINE\Security\Shell\startinfo\start" + tp.Basepath;
                IO.SetRegValue(regkey, "Icon", string.Empty);
                
                BuildListFromRegistry(GlobalHelper._last_browsed_path);
            }
            catch(Exception E)
            {
                using (ExceptionBox.Window eb = new ExceptionBox.Window("ERROR", ExceptionIcons.Error, "An error occured while removing the icon for '" + tp.Basepath + "'", E))
                {
                    eb.ShowDialog();
                }
            }
        }
        private void ApplicationExit()
        {
            Application.Exit();
        }
        /// <summary>
        /// The new folder is created relative to _last_local_path, the parent folder of the last
        /// listed entry. The view is rebuilt whatever the dialog result.
        /// </summary>
        private void CreateFolder()
        {
            using (CreateFolderWindow createFolder = new CreateFolderWindow(_last_local_path, string.Empty))
            {
                createFolder.ShowDialog();
            }

            BuildListFromRegistry(GlobalHelper._last_browsed_path);
        }
        /// <summary>
        /// The rename dialog gets the item's file-system path and current label, not the registry
        /// key.
        /// </summary>
        private void RenameFolder()
        {
            if (selItem == null) return; 
                
            TagProperties tp = (TagProperties)selItem.Tag;
            
            using (CreateFolderWindow renameFolder = new CreateFolderWindow(tp.FileFolderPath, selItem.Text))
            {
                renameFolder.ShowDialog();
            }

            BuildListFromRegistry(GlobalHelper._last_browsed_path);
        }
        /// <summary>
        /// Removes the file or folder behind the item, using a recursive delete for folders, after
        /// a Yes answer. The default button is No. The view is rebuilt even when the user answers
        /// No.
        /// </summary>
        private void DeleteFolder()
        {
            if (selItem == null) return; 
                
            TagProperties tp = (TagProperties)selItem.Tag;

            try
            {
                DialogResult dr = MessageBox.Show(
                    "Are you sure you want to delete the selected item?",
                    "Confirmation",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2);

                if (dr == DialogResult.Yes)
                {
                    // A path that is not a directory is treated as a file. File.Delete on a
                    // missing path is handed to the catch below only if it throws.
                    if (Directory.Exists(tp.FileFolderPath))
                    {
                        Directory.Delete(tp.FileFolderPath, true);
                    }
                    else
                    {
                        File.Delete(tp.FileFolderPath);
                    }
                }

                BuildListFromRegistry(GlobalHelper._last_browsed_path);
            }
            catch (Exception E)
            {
                using (ExceptionBox.Window eb = new ExceptionBox.Window("ERROR", ExceptionIcons.Error, "An error occured while deleting the folder '" + tp.Basepath + "'", E))
                {
                    eb.ShowDialog();
                }
            }
        }
        private void ShowAbout()
        {
            using (About about = new About())
            {
                about.ShowDialog();
            }
        }
        private void RefreshStartMenu()
        {
            SystemFunctions.RefreshStartMenu();
        }
        /// <summary>
        /// The confirmation defaults to No, so an accidental Enter does not reset the device.
        /// </summary>
        private void ResetDevice()
        {
            DialogResult dr = MessageBox.Show("Are you sure you want to reset the device", "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

            if (dr == DialogResult.Yes)
            {
                PowerManager.ResetPocketPC();
            }
        }
        /// <summary>
        /// Passes a copy of all current items, including "..", to the sort dialog, then rebuilds
        /// from the registry so that any ranks it changed are shown.
        /// </summary>
        private void ArrangeIcons()
        {
            ArrayList arr_list = new ArrayList(lvLists.Items);

            using (SortWindow sort = new SortWindow(arr_list))
            {
                sort.ShowDialog();
            }

            BuildListFromRegistry(GlobalHelper._last_browsed_path);
        }
        /// <summary>
        /// Switches only the selected item between its cached shell icon (".org" key) and its
        /// custom or placeholder image. The one-argument AddIconToList is used, so the keys must
        /// already be cached by a list build, or loading is tried as a file path.
        /// </summary>
        private void ShowHideDefaultIcon(bool show)
        {
            if (selItem == null) return;
            TagProperties tp = (TagProperties)selItem.Tag;

            if (show)
            {
                // If the ".org" key was never cached, AddIconToList tries to open that name as a
                // bitmap, reports the failure and returns slot 0.
                selItem.ImageIndex = AddIconToList(tp.FileFolderPath + ".org");
            }
            else
            {
                if (File.Exists(tp.Imagepath))
                {
                    selItem.ImageIndex = AddIconToList(tp.Imagepath);
                }
                else
                {
                    // "paint_file" is always cached by the list build before this runs, so the
                    // lookup returns its slot and does not try to load a file.
                    selItem.ImageIndex = AddIconToList(@"paint_file");
                }
            }
        }
        private void ShowHideDefaultProgramIcon(bool show)
        {
            // Every item but "..", which keeps its image, is retargeted. Only the image index changes, and the
            // list is not rebuilt.
            foreach(ListViewItem item in lvLists.Items)
            {
                // The ".." item is skipped; its Tag has no file path.
                if(item.Tag != null && item.Text != "..")
                {
                    TagProperties tp = (TagProperties)item.Tag;

                    if (show)
                    {
                        item.ImageIndex = AddIconToList(tp.FileFolderPath + ".org");
                    }
                    else
                    {
                        if (File.Exists(tp.Imagepath))
                        {
                            item.ImageIndex = AddIconToList(tp.Imagepath);
                        }
                        else
                        {
                            item.ImageIndex = AddIconToList(@"paint_file");
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The theme dialogs are reachable only if the Theme menu is shown again, since
        /// InitializeControls removes it from the main menu.
        /// </summary>
        private void ThemeSave()
        {
            using (SaveTheme st = new SaveTheme())
            {
                st.ShowDialog();
            }
        }
        /// <summary>
        /// The view is rebuilt after loading, so icons changed by a theme are shown.
        /// </summary>
        private void ThemeLoad()
        {
            using (LoadTheme lt = new LoadTheme())
            {
                lt.ShowDialog();
            }

            BuildListFromRegistry(GlobalHelper._last_browsed_path);
        }
        /// <summary>
        /// The dialog may add registry entries for shortcuts, so the current view is rebuilt
        /// afterwards.
        /// </summary>
        private void FixStuff()
        {
            using (FixMissingStuffWindow fms = new FixMissingStuffWindow())
            {
                fms.ShowDialog();
            }

            BuildListFromRegistry(GlobalHelper._last_browsed_path);
        }
        /// <summary>
        /// Single click handler for every menu item. It compares the sender by reference with each
        /// field and runs the matching action. A sender with no match does nothing.
        /// </summary>
        private void Menu_Click(object sender, EventArgs e)
        {
            #region change icon
            if (sender == menu_ChangeIcon)
            {
                ChangeIcon();
            }
            #endregion
            #region remove icon
            else if (sender == menu_RemoveIcon)
            {
                RemoveIcon();
            }
            #endregion
            #region Exit Application
            else if (sender == menu_Exit)
            {
                ApplicationExit();
            }
            #endregion
            #region create folder
            else if (sender == menu_CreateFolder)
            {
                CreateFolder();
            }
            #endregion
            #region rename folder
            else if (sender == menu_RenameFolder)
            {
                RenameFolder();
            }
            #endregion
            #region delete folder
            else if (sender == menu_DeleteFolder)
            {
                DeleteFolder();
            }
            #endregion
            #region about
            else if (sender == menu_About)
            {
                ShowAbout();
            }
            #endregion
            #region refresh start menu
            else if (sender == menu_RefreshStartMenu)
            {
                RefreshStartMenu();
            }
            #endregion
            #region reset device
            else if (sender == menu_ResetDevice)
            {
                ResetDevice();
            }
            #endregion
            #region sort/arrange icons
            else if (sender == menu_Arrange)
            {
                ArrangeIcons();
            }
            #endregion
            #region show default icon
            else if (sender == menu_ShowDefaultIcon)
            {
                ShowHideDefaultIcon(true);
            }
            #endregion
            #region hide default icon
            else if (sender == menu_HideDefaultIcon)
            {
                ShowHideDefaultIcon(false);
            }
            #endregion
            #region save theme
            else if (sender == menu_SaveTheme)
            {
                ThemeSave();
            }
            #endregion
            #region load theme
            else if (sender == menu_LoadTheme)
            {
                ThemeLoad();
            }
            #endregion
            #region refresh current list
            else if (sender == menu_RefreshList)
            {
                BuildListFromRegistry(GlobalHelper._last_browsed_path);
            }
            #endregion
            #region fix missing stuff
            else if (sender == menu_FixMissing)
            {
                FixStuff();
            }
            #endregion
            #region Change Animated Bootscreen
            else if (sender == menu_ChangeAnimBS)
            {
                using (ChangeAnimatedBootscreen changebs = new ChangeAnimatedBootscreen())
                {
                    changebs.ShowDialog();
                }
            }
            #endregion
            #region Change Microsoft Bootscreen
            else if (sender == menu_ChangeMSBS)
            {
                using (ChangeMicrosoftBootscreen changebs = new ChangeMicrosoftBootscreen())
                {
                    changebs.ShowDialog();
                }
            }
            #endregion
            #region show garbage icons
            else if (sender == menu_ShowGarbageIcon)
            {
                // Flips the global filter flag, rebuilds the current key with the new filter, and
                // relabels the item to show the next action.
                if (!GlobalHelper._show_garbage_icons)
                {
                    GlobalHelper._show_garbage_icons = true;
                    BuildListFromRegistry(GlobalHelper._last_browsed_path);
                    menu_ShowGarbageIcon.Text = "Hide Garbage Icons";
                }
                else
                {
                    GlobalHelper._show_garbage_icons = false;
                    BuildListFromRegistry(GlobalHelper._last_browsed_path);
                    menu_ShowGarbageIcon.Text = "Show Garbage Icons";
                }
            }
            #endregion
            #region show default program icons
            else if (sender == menu_ShowDefaultProgramIcons)
            {
                // The item's label holds this toggle's state: a label starting with "Show" means
                // default icons are hidden now. Only image indexes change, so any later rebuild
                // shows custom icons again whatever the label says.
                if (menu_ShowDefaultProgramIcons.Text.StartsWith("Show"))
                {
                    ShowHideDefaultProgramIcon(true);
                    menu_ShowDefaultProgramIcons.Text = "Hide Default Program Icons";
                }
                else
                {
                    ShowHideDefaultProgramIcon(false);
                    menu_ShowDefaultProgramIcons.Text = "Show Default Program Icons";
                }
            }
            #endregion
            #region clear icon cache
            else if (sender == menu_HTCSense_ClearIconCache)
            {
                CleanHTCSenseIconCache();
            }
            #endregion
        }
        #endregion
    }
}
