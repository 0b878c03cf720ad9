/*
 * Saves the current start menu customization as a named theme folder. It walks the registry tree
 * under HKLM "Security\\Shell\\startinfo\\start" and collects each key's path, Rank and Icon. It
 * copies every icon that still exists into the theme folder and writes a text list of keys, icon
 * copies and ranks. btnStart_Click drives the whole save. RecurseRegistry fills alTags before the
 * copy loop reads them. SetStatusText reports progress and pumps messages between steps.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

using JWMD.Registry;

namespace IconChanger
{
	/// <summary>
	/// Saves the current start menu icon customization as a theme.
	/// </summary>
	public class SaveTheme : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txThemeName;
		private System.Windows.Forms.Button btnStart;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ProgressBar pBar;
		private System.Windows.Forms.CheckBox cbShortcuts;
		/// <summary>
		/// Holds the TagProperties entries that RecurseRegistry adds, in the order it visits the
		/// keys. btnStart_Click then reads them to copy icons and build the list.
		/// </summary>
		private ArrayList alTags = new ArrayList();
		private int activate = 0;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public SaveTheme()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			InitializeControls();
			InitializeControlEvents();

		}

		private void InitializeControls()
		{
			this.cbShortcuts.Visible = false;
		}

		private void InitializeControlEvents()
		{
			this.Activated += new EventHandler(SaveTheme_Activated);
			this.btnStart.Click += new EventHandler(btnStart_Click);
			this.btnCancel.Click += new EventHandler(btnCancel_Click);
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void btnStart_Click(object sender, EventArgs e)
		{
			if (this.txThemeName.Text == string.Empty)
			{
				MessageBox.Show("Please enter the theme name. Thanks.", "Theme Name Missing", MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
			}
			else if (this.txThemeName.Text.Trim('.') == string.Empty || this.txThemeName.Text.IndexOfAny(new char[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }) >= 0)
			{
				// The name becomes one folder under base_theme_folder, so it cannot hold a path.
				MessageBox.Show("Please enter the theme name without \\ / : * ? \" < > |. Thanks.", "Theme Name Invalid", MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
			}
			else
			{
				// Each theme gets its own folder under base_theme_folder, named exactly as typed.
				// The button stays off while the save runs, so a tap let through by DoEvents
				// starts no second save.
				this.btnStart.Enabled = false;
				string destination = Path.Combine(GlobalHelper.base_theme_folder, this.txThemeName.Text);
				DialogResult answer;

				if (Directory.Exists(destination))
				{
					answer = MessageBox.Show(this.txThemeName.Text + " already exists. Do you want to overwrite it?", "Theme Exists", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
					if (answer == DialogResult.No)
					{
						this.btnStart.Enabled = true;
						return;
					} 
					else 
					{
						SetStatusText("deleting old files..");
						// Only files directly in the old theme folder are removed; subfolders such
						// as "Programs" are left in place. Attributes are set to Normal first so
						// that read-only files can be deleted.
						foreach (string file in Directory.GetFiles(destination))
						{
							FileInfo fi = new FileInfo(file);
							fi.Attributes = FileAttributes.Normal;
							File.Delete(file);
						}
					}
				}
				else 
				{
					Directory.CreateDirectory(destination);
				}
				MessageBox.Show("Saving your current customization may take a while. Please wait patiently.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
				SetStatusText("Scanning registry ..");
				RecurseRegistry("Security\\Shell\\startinfo\\start");
				// The progress bar counts keys, not copied files. It advances by one per key,
				// including keys that have no icon.
				pBar.Maximum = alTags.Count;
				int x = 0;
				Version version = Assembly.GetExecutingAssembly().GetName().Version;
				// The list starts with a version header from the assembly's major and minor
				// numbers. For version 2.1 that gives "[v2.1]".
				string themeList = "[v" + version.Major.ToString() + "." + version.Minor.ToString() + "]\r\n";

				foreach (TagProperties tp in alTags)
				{
					string destinationImage = string.Empty;
					SetStatusText("Copying " + Path.GetFileName(tp.Fullpath));

					 
					// An empty Imagepath means RecurseRegistry found no Icon value, or found one
					// naming a missing file. Such a key is still listed, with an empty icon field.
					if (tp.Imagepath != string.Empty)
					{
						if (File.Exists(tp.Imagepath))
						{
							destinationImage = Path.Combine(destination, Path.GetFileName(tp.Imagepath));
							if (File.Exists(destinationImage))
							{
								// The file name is taken by an earlier key's icon, so this copy
								// gets the key's number in front.
								destinationImage = Path.Combine(destination, x.ToString() + "_" + Path.GetFileName(tp.Imagepath));
							}
							try 
							{

								if (!File.Exists(destinationImage))
								{
									File.Copy(tp.Imagepath, destinationImage, true);
								}
								
							} 
							catch(Exception exc)
							{
								// A failed copy is reported, the key is listed with no icon, and the
								// loop goes on with the next key.
								using (ExceptionBox.Window win = new ExceptionBox.Window("ERROR", ExceptionBox.ExceptionIcons.Error, "An error occured while copying " + Path.GetFileName(destinationImage), exc))
								{
									win.ShowDialog();
								}
								destinationImage = string.Empty;
							}
						}
					}
					// Each key adds one line of the form "path;icon copy;rank". An example is
					// "Security\\Shell\\startinfo\\start\\Mail;<theme>\\mail.png;400000".
					themeList = themeList + tp.Fullpath + ";" + destinationImage + ";" + tp.Rank + "\r\n";
				
					x++;
					pBar.Value = x;
				}

				// The list file is named after the theme with the extension ".ictp" and sits
				// inside the theme folder. The finally block closes it even if the write throws.
				StreamWriter sw = new StreamWriter(Path.Combine(destination, this.txThemeName.Text + ".ictp"));
				try
				{
					sw.Write(themeList);
				}
				finally
				{
					sw.Close();
				}
				// cbShortcuts is hidden by InitializeControls, so this branch runs only if the box
				// is checked some other way.
				if (this.cbShortcuts.Checked == true)
				{
					SetStatusText("Copying shortcuts ..");
					string programsPath = Path.Combine(destination, "Programs");
					Directory.CreateDirectory(programsPath);
					FileCopy(Path.Combine(GlobalHelper.base_folder, "Programs"), programsPath);
				}
				

				MessageBox.Show("Done", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
				this.Close();
			}
		}

		private void SaveTheme_Activated(object sender, EventArgs e)
		{
			if (activate == 0)
			{
				activate++;
			}
		}

		/// <summary>
		/// Walks the tree depth-first, visiting each key before its children. Each entry returned
		/// by IO.GetSubKeys is used both as a path below HKEY_LOCAL_MACHINE and as the next key to
		/// recurse into. The starting key itself is not recorded.
		/// </summary>
		private void RecurseRegistry(string key)
		{
			foreach (string subkey in IO.GetSubKeys(IO.RegistryRoots.HKLM, key))
			{
				TagProperties tp = new TagProperties();
				tp.Fullpath = subkey;

				try
				{
					tp.Rank = IO.GetRegValue("HKEY_LOCAL_MACHINE\\" + subkey, "Rank").ToString();
				} 
				catch (Exception)
				{
					// A key with no readable Rank is saved with the rank "400000".
					tp.Rank = "400000";
				}

				try
				{
					tp.Imagepath = IO.GetRegValue("HKEY_LOCAL_MACHINE\\" + subkey, "Icon").ToString();
					if (!File.Exists(tp.Imagepath))
					{
						tp.Imagepath = string.Empty;
					}
				} 
				catch (Exception)
				{
					tp.Imagepath = string.Empty;
				}
				alTags.Add(tp);
				// Shows details of the key just read. No DoEvents call follows here, so the label
				// may not repaint until SetStatusText runs next.
				this.lblStatus.Text = string.Format("Key: {0}\r\n\r\nName: {1}\r\n\r\nIcon: {2}\r\n\r\nRank: {3}", subkey, Path.GetFileName(subkey), tp.Imagepath, tp.Rank);
				RecurseRegistry(subkey);
			}
		}

		private void SetStatusText(string text)
		{
			this.lblStatus.Text = string.Format("Status: {0}", text);
			// The save runs on the UI thread, so pumping messages here lets the label repaint
			// between long steps. It also lets taps through, which is why btnStart is disabled
			// during the save.
			Application.DoEvents();
		}

		/// <summary>
		/// Copies a folder tree recursively. It creates missing subfolders and copies only files
		/// that are not already at the destination, so existing files there are never overwritten.
		/// </summary>
		private void FileCopy(string source, string destination)
		{
			foreach (string file in System.IO.Directory.GetFiles(source))
			{
				FileInfo fileInfo = new FileInfo(file);
				DirectoryInfo destinationInfo = new DirectoryInfo(destination);
				string destFile = System.IO.Path.Combine(destinationInfo.FullName, fileInfo.Name);
				if (!File.Exists(destFile))
				{
					SetStatusText("Copying " + Path.GetFileName(destFile));
					System.IO.File.Copy(file, destFile, true);
				}
			}

			foreach (string directory in Directory.GetDirectories(source))
			{
				DirectoryInfo dirInfo = new DirectoryInfo(directory);
				DirectoryInfo destinationInfo = new DirectoryInfo(destination);
				string destDir = System.IO.Path.Combine(destinationInfo.FullName, dirInfo.Name);
				if (!Directory.Exists(destDir))
				{
					Directory.CreateDirectory(destDir);
				}
				FileCopy(directory, destDir);
			}

		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.lblStatus = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.txThemeName = new System.Windows.Forms.TextBox();
			this.btnStart = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.pBar = new System.Windows.Forms.ProgressBar();
			this.cbShortcuts = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// lblStatus
			// 
			this.lblStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblStatus.Location = new System.Drawing.Point(3, 226);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(233, 16);
			this.lblStatus.Tag = "Saving:";
			this.lblStatus.Text = "Saving: ";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(4, 4);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 16);
			this.label1.Text = "Theme Name:";
			// 
			// txThemeName
			// 
			this.txThemeName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txThemeName.Location = new System.Drawing.Point(4, 24);
			this.txThemeName.Name = "txThemeName";
			this.txThemeName.Size = new System.Drawing.Size(233, 21);
			this.txThemeName.TabIndex = 2;
			// 
			// btnStart
			// 
			this.btnStart.Location = new System.Drawing.Point(4, 182);
			this.btnStart.Name = "btnStart";
			this.btnStart.Size = new System.Drawing.Size(97, 28);
			this.btnStart.TabIndex = 3;
			this.btnStart.Text = "Start Packing";
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(107, 182);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 28);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			// 
			// pBar
			// 
			this.pBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pBar.Location = new System.Drawing.Point(4, 245);
			this.pBar.Name = "pBar";
			this.pBar.Size = new System.Drawing.Size(233, 20);
			// 
			// cbShortcuts
			// 
			this.cbShortcuts.Location = new System.Drawing.Point(4, 51);
			this.cbShortcuts.Name = "cbShortcuts";
			this.cbShortcuts.Size = new System.Drawing.Size(183, 20);
			this.cbShortcuts.TabIndex = 7;
			this.cbShortcuts.Text = "Shortcut Link and Location";
			// 
			// SaveTheme
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.cbShortcuts);
			this.Controls.Add(this.pBar);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnStart);
			this.Controls.Add(this.txThemeName);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lblStatus);
			this.Menu = this.mainMenu1;
			this.Name = "SaveTheme";
			this.Text = "Save Theme";
			this.ResumeLayout(false);

		}
		#endregion

	}
}
