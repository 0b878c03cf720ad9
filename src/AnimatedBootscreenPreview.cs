using System;
using System.Drawing;
using System.Media;
using System.Windows.Forms;

namespace IconChanger
{
	/// <summary>
	/// Shows the page at url, which holds the animation, and plays wav_file with it.
	/// </summary>
	public class AnimatedBootscreenPreview : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menu_Close;
		private System.Windows.Forms.WebBrowser webBrowser1;
		/// <summary>
		/// Set by the caller before ShowDialog. An empty wav_file plays no sound.
		/// </summary>
		public string url = string.Empty;
		public string wav_file = string.Empty;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public AnimatedBootscreenPreview()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			InitializeControlEvents();

		}

		private void InitializeControlEvents()
		{
			this.Load += new EventHandler(AnimatedBootscreenPreview_Load);
			this.menu_Close.Click += new EventHandler(menu_Close_Click);
		}

		private void AnimatedBootscreenPreview_Load(object sender, EventArgs e)
		{
			this.webBrowser1.Navigate(url);
			if (wav_file != string.Empty)
			{
				new SoundPlayer(wav_file).Play();
			}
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
			this.webBrowser1 = new System.Windows.Forms.WebBrowser();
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
			// webBrowser1
			// 
			this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.webBrowser1.Name = "webBrowser1";
			// 
			// AnimatedBootscreenPreview
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.webBrowser1);
			this.Menu = this.mainMenu1;
			this.Name = "AnimatedBootscreenPreview";
			this.Text = "Preview";
			this.ResumeLayout(false);

		}
		#endregion

	}
}
