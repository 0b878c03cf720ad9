using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using JWMD.Registry;

namespace IconChanger
{
	/// <summary>
	/// Lists the folders and shortcuts under the Programs folder that the start menu has no key
	/// for, and registers them.
	/// </summary>
	public class FixMissingStuffWindow : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menu_Register;
		private System.Windows.Forms.MenuItem menu_Close;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListBox lbMissing;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public FixMissingStuffWindow()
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
			ScanFolder(new DirectoryInfo(GlobalHelper.Programs_folder), string.Empty);
		}

		private void InitializeControlEvents()
		{
			this.menu_Register.Click += new EventHandler(menu_Register_Click);
			this.menu_Close.Click += new EventHandler(menu_Close_Click);
		}

		/// <summary>
		/// Lists each entry by its key below base_key, such as \Games\Cards. A folder comes before
		/// its contents, so registering in list order creates parents first.
		/// </summary>
		private void ScanFolder(DirectoryInfo folder, string key)
		{
			foreach (DirectoryInfo dir in folder.GetDirectories())
			{
				AddIfMissing(key + @"\" + dir.Name);
				ScanFolder(dir, key + @"\" + dir.Name);
			}
			foreach (FileInfo file in folder.GetFiles("*.lnk"))
			{
				AddIfMissing(key + @"\" + file.Name);
			}
		}

		private void AddIfMissing(string key)
		{
			if (!IO.IsKeyExists(IO.RegistryRoots.HKLM, GlobalHelper.base_key + key))
			{
				this.lbMissing.Items.Add(key);
			}
		}

		private void menu_Close_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void menu_Register_Click(object sender, EventArgs e)
		{
			foreach (string key in this.lbMissing.Items)
			{
				int split = key.LastIndexOf(@"\");
				IO.CreateKey(IO.RegistryRoots.HKLM, GlobalHelper.base_key + key.Substring(0, split), key.Substring(split + 1));
			}
			this.Close();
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
			this.menu_Register = new System.Windows.Forms.MenuItem();
			this.menu_Close = new System.Windows.Forms.MenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.lbMissing = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menu_Register);
			this.mainMenu1.MenuItems.Add(this.menu_Close);
			// 
			// menu_Register
			// 
			this.menu_Register.Text = "Register";
			// 
			// menu_Close
			// 
			this.menu_Close.Text = "Close";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(4, 4);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(233, 16);
			this.label1.Text = "Unregistered shortcuts:";
			// 
			// lbMissing
			// 
			this.lbMissing.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lbMissing.Location = new System.Drawing.Point(4, 23);
			this.lbMissing.Name = "lbMissing";
			this.lbMissing.Size = new System.Drawing.Size(233, 241);
			this.lbMissing.TabIndex = 0;
			// 
			// FixMissingStuffWindow
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.lbMissing);
			this.Controls.Add(this.label1);
			this.Menu = this.mainMenu1;
			this.Name = "FixMissingStuffWindow";
			this.Text = "Scan unregistered shortcuts";
			this.ResumeLayout(false);

		}
		#endregion

	}
}
