/*
 * Edits the startup animation settings, which are two registry values under one key: a GIF image
 * path and a WAV sound path. The constructor loads the current values into the two text boxes, and
 * the browse buttons replace them with picked files. Save copies each chosen file into the theme
 * cache folder and writes the cache paths back to the registry. Use Default writes fixed paths
 * instead. Preview builds a temporary HTML page around the GIF and shows it with the sound in a
 * separate dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using JWMD.Registry;
using Microsoft.WindowsMobile.Forms;

namespace IconChanger
{
	/// <summary>
	/// Changes the animated bootscreen image and sound.
	/// </summary>
	public class ChangeAnimatedBootscreen : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txGIF;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.MenuItem menu1;
		private System.Windows.Forms.MenuItem menu_UseDefault;
		private System.Windows.Forms.MenuItem menu_Save;
		private System.Windows.Forms.MenuItem menu_Close;
		private System.Windows.Forms.Button btnBrowseGIF;
		private System.Windows.Forms.Button btnPreview;
		private System.Windows.Forms.TextBox txWAV;
		private System.Windows.Forms.Button btnBrowseWAV;
		/// <summary>
		/// Fixed paths that Use Default writes to the registry and shows in the boxes.
		/// </summary>
		private string _default_gif = "\\Windows\\animated.gif";
		private string _default_wav = "\\Windows\\BootUpHTC.wav";
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public ChangeAnimatedBootscreen()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must run after InitializeComponent, because both calls use controls that it creates.
			InitializeControls();
			InitializeControlEvents();

		}

		private void InitializeControls()
		{
			try 
			{
				// If either value is missing or cannot be read, the catch below clears both boxes,
				// even when the GIF value was read without trouble.
				this.txGIF.Text = IO.GetRegValue("HKEY_LOCAL_MACHINE\\Software\\HTC\\HTCAnimation", "StartupGif").ToString();
				this.txWAV.Text = IO.GetRegValue("HKEY_LOCAL_MACHINE\\Software\\HTC\\HTCAnimation", "StartupWav").ToString();
			}
			catch (Exception)
			{
				this.txGIF.Text = string.Empty;
				this.txWAV.Text = string.Empty;
			}
		}

		private void InitializeControlEvents()
		{
			this.btnBrowseGIF.Click += new EventHandler(Browse_Click);
			this.btnBrowseWAV.Click += new EventHandler(Browse_Click);
			this.btnPreview.Click += new EventHandler(btnPreview_Click);
			this.menu_UseDefault.Click += new EventHandler(menu_UseDefault_Click);
			this.menu_Save.Click += new EventHandler(menu_Save_Click);
			this.menu_Close.Click += new EventHandler(menu_Close_Click);
		}

		private void menu_Close_Click(object sender, EventArgs e)
		{
			this.Close();
		}
		/// <summary>
		/// The GIF box is checked before the WAV box. Answering No to either prompt returns before
		/// any registry write, but a GIF copied in the first step stays in the cache. An empty box
		/// writes an empty string, which turns that part off.
		/// </summary>
		private void menu_Save_Click(object sender, EventArgs e)
		{
			string destinationGIF = string.Empty;
			// Both destinations stay empty unless their copy branch runs, and that empty value is
			// what gets written to the registry.
			string destinationWAV = string.Empty;
			
			if (this.txGIF.Text == string.Empty)
			{
				DialogResult answer = MessageBox.Show("Bootup Animated will be disabled. Are you sure you want to do this?", "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
				if (answer == DialogResult.No)
				{
					return;
				}
			} 
			else 
			{
				if (!this.txGIF.Text.ToLower().StartsWith("\\Storage Card")) 
				{
					FileInfo fi = new FileInfo(this.txGIF.Text);
					// This clears read-only and other attributes on the source file itself, not on
					// the copy.
					fi.Attributes = FileAttributes.Normal;
					destinationGIF = Path.Combine(GlobalHelper.base_theme_cache_folder, fi.Name);
					// A file of the same name already in the cache is kept and reused. For
					// example, picking "\\My Documents\\boot.gif" points the registry at
					// "<cache>\\boot.gif" even if that file came from an earlier save.
					if (!File.Exists(destinationGIF))
					{
						File.Copy(txGIF.Text, destinationGIF, true);
					}
				}
			}
			if (this.txWAV.Text == string.Empty)
			{
				DialogResult answer = MessageBox.Show("Bootup Animation Sound will be disabled. Are you sure you want to do this?", "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
				if (answer == DialogResult.No)
				{
					return;
				}
			} 
			else 
			{
				if (!this.txWAV.Text.ToLower().StartsWith("\\Storage Card")) 
				{
					FileInfo fi = new FileInfo(txWAV.Text);
					fi.Attributes = FileAttributes.Normal;
					destinationWAV = Path.Combine(GlobalHelper.base_theme_cache_folder, fi.Name);
					if (!File.Exists(destinationWAV))
					{
						File.Copy(txWAV.Text, destinationWAV, true);
					}
				}
			}

			IO.SetRegValue("HKEY_LOCAL_MACHINE\\Software\\HTC\\HTCAnimation", "StartupGif", destinationGIF);
			IO.SetRegValue("HKEY_LOCAL_MACHINE\\Software\\HTC\\HTCAnimation", "StartupWav", destinationWAV);

		}

		/// <summary>
		/// Writes the registry right away; Save is not needed for the defaults to take effect.
		/// </summary>
		private void menu_UseDefault_Click(object sender, EventArgs e)
		{
			IO.SetRegValue("HKEY_LOCAL_MACHINE\\Software\\HTC\\HTCAnimation", "StartupGif", _default_gif);
			IO.SetRegValue("HKEY_LOCAL_MACHINE\\Software\\HTC\\HTCAnimation", "StartupWav", _default_wav);
			this.txGIF.Text = _default_gif;
			this.txWAV.Text = _default_wav;
		}

		/// <summary>
		/// Both browse buttons share this handler, and the sender decides the filter, the dialog
		/// and which box is filled. The GIF filter is the starting value and is only replaced for
		/// the WAV button.
		/// </summary>
		private void Browse_Click(object sender, EventArgs e)
		{
			string file_filter = "GIF Files|*.gif";
			if (sender== btnBrowseGIF)
			{
				
			} 
			else if (sender == btnBrowseWAV)
			{
				file_filter = "WAV Files|*.wav";
			}

			string file_name;
			if (sender == btnBrowseWAV)
			{
				// The picture picker lists images only, so a sound is picked in a file dialog.
				OpenFileDialog dialog = new OpenFileDialog();
				dialog.Filter = file_filter;
				file_name = dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : string.Empty;
			}
			else
			{
				SelectPictureDialog ofd = new SelectPictureDialog();
				// Drops the trailing "|*.gif" (6 chars), e.g. "GIF Files|*.gif" (15) becomes
				// "GIF Files".
				ofd.Title = "Select " + file_filter.Substring(0, file_filter.Length -6);
				ofd.Filter = file_filter;
				ofd.ShowDialog();
				file_name = ofd.FileName;
			}
			// An empty file name means the dialog was cancelled, so the box is left as it was.
			if (file_name != string.Empty)
			{
				if (sender == btnBrowseGIF)
				{
					txGIF.Text = file_name;
				}
				else if (sender == btnBrowseWAV) 
				{
					txWAV.Text = file_name;
				}
			}
		}

		private void btnPreview_Click(object sender, EventArgs e)
		{
			using (AnimatedBootscreenPreview abp = new AnimatedBootscreenPreview())
			{
				// The GIF path goes into the img src as typed, so the page shows whatever file the
				// box currently names, saved or not.
				string htm_content = "<html><body style='margin:0px;padding:0px;'><img src='" + txGIF.Text + "' /></body></html>";

				// The page is written to "\\temp.htm" at the file system root, replacing any
				// earlier preview page.
				using (StreamWriter sw = new StreamWriter("\\temp.htm"))
				{
					sw.Write(htm_content);
				}
				abp.url = "\\temp.htm";
				abp.wav_file = this.txWAV.Text;
				// Runs modally, and the using block disposes the preview form once it closes.
				abp.ShowDialog();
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
			this.menu1 = new System.Windows.Forms.MenuItem();
			this.menu_UseDefault = new System.Windows.Forms.MenuItem();
			this.menu_Save = new System.Windows.Forms.MenuItem();
			this.menu_Close = new System.Windows.Forms.MenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.txGIF = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.btnBrowseGIF = new System.Windows.Forms.Button();
			this.btnPreview = new System.Windows.Forms.Button();
			this.txWAV = new System.Windows.Forms.TextBox();
			this.btnBrowseWAV = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menu1);
			this.mainMenu1.MenuItems.Add(this.menu_Save);
			this.mainMenu1.MenuItems.Add(this.menu_Close);
			// 
			// menu1
			// 
			this.menu1.MenuItems.Add(this.menu_UseDefault);
			this.menu1.Text = "Menu";
			// 
			// menu_UseDefault
			// 
			this.menu_UseDefault.Text = "Use Default Animation";
			// 
			// menu_Save
			// 
			this.menu_Save.Text = "Save";
			// 
			// menu_Close
			// 
			this.menu_Close.Text = "Close";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(4, 4);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 16);
			this.label1.Text = "Select GIF File";
			// 
			// txGIF
			// 
			this.txGIF.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txGIF.Location = new System.Drawing.Point(4, 23);
			this.txGIF.Name = "txGIF";
			this.txGIF.Size = new System.Drawing.Size(197, 21);
			this.txGIF.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(4, 47);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 16);
			this.label2.Text = "Select WAV File";
			// 
			// btnBrowseGIF
			// 
			this.btnBrowseGIF.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.btnBrowseGIF.Location = new System.Drawing.Point(207, 23);
			this.btnBrowseGIF.Name = "btnBrowseGIF";
			this.btnBrowseGIF.Size = new System.Drawing.Size(30, 21);
			this.btnBrowseGIF.TabIndex = 5;
			this.btnBrowseGIF.Text = "...";
			// 
			// btnPreview
			// 
			this.btnPreview.Location = new System.Drawing.Point(82, 110);
			this.btnPreview.Name = "btnPreview";
			this.btnPreview.Size = new System.Drawing.Size(77, 28);
			this.btnPreview.TabIndex = 6;
			this.btnPreview.Text = "Preview";
			// 
			// txWAV
			// 
			this.txWAV.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txWAV.Location = new System.Drawing.Point(3, 66);
			this.txWAV.Name = "txWAV";
			this.txWAV.Size = new System.Drawing.Size(197, 21);
			this.txWAV.TabIndex = 1;
			// 
			// btnBrowseWAV
			// 
			this.btnBrowseWAV.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.btnBrowseWAV.Location = new System.Drawing.Point(206, 66);
			this.btnBrowseWAV.Name = "btnBrowseWAV";
			this.btnBrowseWAV.Size = new System.Drawing.Size(30, 21);
			this.btnBrowseWAV.TabIndex = 5;
			this.btnBrowseWAV.Text = "...";
			// 
			// ChangeAnimatedBootscreen
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.btnPreview);
			this.Controls.Add(this.btnBrowseWAV);
			this.Controls.Add(this.btnBrowseGIF);
			this.Controls.Add(this.txWAV);
			this.Controls.Add(this.txGIF);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Menu = this.mainMenu1;
			this.Name = "ChangeAnimatedBootscreen";
			this.Text = "Change Animated Bootscreen";
			this.ResumeLayout(false);

		}
		#endregion

	}
}
