/*
 * Lets the user pick a PNG file and copy it over the device's boot image at the fixed path in
 * _bootscreen. The constructor builds the controls first and then attaches the handlers.
 * Browse_Click only fills the text box. menu_Save_Click reads that box and does the copy,
 * overwriting any file already at that path. The only check on the input is that the box is not
 * empty.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Microsoft.WindowsMobile.Forms;

namespace IconChanger
{
	/// <summary>
	/// Changes the Windows Mobile boot image.
	/// </summary>
	public class ChangeMicrosoftBootscreen : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txPNG;
		private System.Windows.Forms.MenuItem menu_Save;
		private System.Windows.Forms.MenuItem menu_Close;
		private System.Windows.Forms.Button btnBrowsePNG;
		/// <summary>
		/// The boot image that Save overwrites.
		/// </summary>
		private string _bootscreen = "\\Windows\\welcomehead.192.png";
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public ChangeMicrosoftBootscreen()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// This must follow InitializeComponent, because the handlers attach to buttons and
			// menu items that exist only after it has run.
			InitializeControlEvents();

		}

		private void InitializeControlEvents()
		{
			this.btnBrowsePNG.Click += new EventHandler(Browse_Click);
			this.menu_Save.Click += new EventHandler(menu_Save_Click);
			this.menu_Close.Click += new EventHandler(menu_Close_Click);
		}

		private void menu_Close_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void menu_Save_Click(object sender, EventArgs e)
		{
			// Only an empty box is refused. Any other text, whether typed or picked, goes to
			// File.Copy exactly as it is.
			if (this.txPNG.Text == string.Empty)
			{
				MessageBox.Show("Please select the PNG file. Thanks.", "PNG File Missing", MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				return;
			}
			// The third argument lets File.Copy replace the existing boot image. The form stays
			// open after the copy, so Save can run again.
			File.Copy(this.txPNG.Text, _bootscreen, true);
		}

		private void Browse_Click(object sender, EventArgs e)
		{
			// The picture picker comes from the Windows Mobile forms library, and Filter limits
			// the files it offers to .png names.
			SelectPictureDialog ofd = new SelectPictureDialog();
			ofd.Title = "Select PNG Files";
			ofd.Filter = "PNG Files|*.png";
			ofd.ShowDialog();
			// An empty FileName means the dialog was cancelled, so the box is left as it was.
			if (ofd.FileName != string.Empty)
			{
				txPNG.Text = ofd.FileName;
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
			this.menu_Close = new System.Windows.Forms.MenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.txPNG = new System.Windows.Forms.TextBox();
			this.btnBrowsePNG = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menu_Save);
			this.mainMenu1.MenuItems.Add(this.menu_Close);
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
			this.label1.Text = "Select PNG File";
			// 
			// txPNG
			// 
			this.txPNG.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txPNG.Location = new System.Drawing.Point(4, 23);
			this.txPNG.Name = "txPNG";
			this.txPNG.Size = new System.Drawing.Size(197, 21);
			this.txPNG.TabIndex = 1;
			// 
			// btnBrowsePNG
			// 
			this.btnBrowsePNG.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnBrowsePNG.Location = new System.Drawing.Point(207, 23);
			this.btnBrowsePNG.Name = "btnBrowsePNG";
			this.btnBrowsePNG.Size = new System.Drawing.Size(30, 21);
			this.btnBrowsePNG.TabIndex = 2;
			this.btnBrowsePNG.Text = "...";
			// 
			// ChangeMicrosoftBootscreen
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.btnBrowsePNG);
			this.Controls.Add(this.txPNG);
			this.Controls.Add(this.label1);
			this.Menu = this.mainMenu1;
			this.Name = "ChangeMicrosoftBootscreen";
			this.Text = "Change Microsoft Bootscreen";
			this.ResumeLayout(false);

		}
		#endregion

	}
}
