using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace IconChanger
{
	/// <summary>
	/// Shows the program's version.
	/// </summary>
	public class About : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menu_Close;
		private System.Windows.Forms.Label lblVersion;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public About()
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
			Version version = Assembly.GetExecutingAssembly().GetName().Version;
			this.lblVersion.Text = "IconChanger for WM6.5\r\n\r\nVersion " + version.Major.ToString() + "." + version.Minor.ToString();
		}

		private void InitializeControlEvents()
		{
			this.menu_Close.Click += new EventHandler(menu_Close_Click);
		}

		private void menu_Close_Click(object sender, EventArgs e)
		{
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
			this.menu_Close = new System.Windows.Forms.MenuItem();
			this.lblVersion = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menu_Close);
			// 
			// menu_Close
			// 
			this.menu_Close.Text = "Close";
			// 
			// lblVersion
			// 
			this.lblVersion.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// About
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.lblVersion);
			this.Menu = this.mainMenu1;
			this.Name = "About";
			this.Text = "About";
			this.ResumeLayout(false);

		}
		#endregion

	}
}
