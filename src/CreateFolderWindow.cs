using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace IconChanger
{
	/// <summary>
	/// Creates a new folder, or renames a folder or shortcut file. Only the file system is touched.
	/// </summary>
	public class CreateFolderWindow : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menu_Save;
		private System.Windows.Forms.MenuItem menu_Cancel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txName;
		/// <summary>
		/// With an empty name, path is the folder to create in; else it is the entry to rename.
		/// </summary>
		private string _path;
		private string _name;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public CreateFolderWindow(string path, string name)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			_path = path;
			_name = name;
			InitializeControls();
			InitializeControlEvents();

		}

		private void InitializeControls()
		{
			this.txName.Text = _name;
			if (_name != string.Empty)
			{
				this.Text = "Rename";
			}
		}

		private void InitializeControlEvents()
		{
			this.menu_Save.Click += new EventHandler(menu_Save_Click);
			this.menu_Cancel.Click += new EventHandler(menu_Cancel_Click);
		}

		private void menu_Cancel_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void menu_Save_Click(object sender, EventArgs e)
		{
			if (this.txName.Text == string.Empty)
			{
				MessageBox.Show("Please enter the name. Thanks.", "Name Missing", MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				return;
			}
			try
			{
				if (_name == string.Empty)
				{
					Directory.CreateDirectory(Path.Combine(_path, this.txName.Text));
				}
				else
				{
					// The entry keeps its folder and gets the new name.
					string destination = Path.Combine(Path.GetDirectoryName(_path), this.txName.Text);
					if (Directory.Exists(_path))
					{
						Directory.Move(_path, destination);
					}
					else
					{
						File.Move(_path, destination);
					}
				}
				this.Close();
			}
			catch (Exception E)
			{
				using (ExceptionBox.Window eb = new ExceptionBox.Window("ERROR", ExceptionBox.ExceptionIcons.Error, "An error occured while saving '" + this.txName.Text + "'", E))
				{
					eb.ShowDialog();
				}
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
			this.menu_Save = new System.Windows.Forms.MenuItem();
			this.menu_Cancel = new System.Windows.Forms.MenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.txName = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menu_Save);
			this.mainMenu1.MenuItems.Add(this.menu_Cancel);
			// 
			// menu_Save
			// 
			this.menu_Save.Text = "Save";
			// 
			// menu_Cancel
			// 
			this.menu_Cancel.Text = "Cancel";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(4, 4);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 16);
			this.label1.Text = "Name:";
			// 
			// txName
			// 
			this.txName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txName.Location = new System.Drawing.Point(4, 23);
			this.txName.Name = "txName";
			this.txName.Size = new System.Drawing.Size(233, 21);
			this.txName.TabIndex = 1;
			// 
			// CreateFolderWindow
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.txName);
			this.Controls.Add(this.label1);
			this.Menu = this.mainMenu1;
			this.Name = "CreateFolderWindow";
			this.Text = "Create New Folder";
			this.ResumeLayout(false);

		}
		#endregion

	}
}
