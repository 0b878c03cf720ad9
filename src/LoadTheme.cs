/*
 * Reads a theme file and writes each listed key's Icon and Rank values back under
 * HKEY_LOCAL_MACHINE. The browse button fills the path box through the Browse dialog. The start
 * button first reads the whole file into a list, so the progress bar's maximum is known before any
 * registry write. It then walks that list, updating the status label and the bar, and closes the
 * form when it is done. Cancel only closes the form.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.IO;

using JWMD.Registry;

namespace IconChanger
{
	/// <summary>
	/// Loads a theme that SaveTheme wrote: each key's icon and rank go back into the registry.
	/// </summary>
	public class LoadTheme : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txThemeFile;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.Button btnStart;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ProgressBar pBar;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public LoadTheme()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// This must run after InitializeComponent, because it attaches handlers to buttons
			// that InitializeComponent creates.
			InitializeControlEvents();

		}

		private void InitializeControlEvents()
		{
			this.btnBrowse.Click += new EventHandler(btnBrowse_Click);
			this.btnStart.Click += new EventHandler(btnStart_Click);
			this.btnCancel.Click += new EventHandler(btnCancel_Click);
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			using (Browse browse = new Browse("Icon Theme|*.ictp"))
			{
				browse.ShowDialog();
				// Nothing picked leaves the box as it was.
				if (browse.SelectedFile != string.Empty)
				{
					this.txThemeFile.Text = browse.SelectedFile;
				}
			}
		}

		private void btnStart_Click(object sender, EventArgs e)
		{
			if (this.txThemeFile.Text == string.Empty)
			{
				MessageBox.Show("Please select the theme file. Thanks.", "Theme File Missing", MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				return;
			}
			// The "[vX.Y]" header and blank lines hold no key. Every other line is
			// "key;image path;rank", as SaveTheme writes it.
			ArrayList lines = new ArrayList();
			// The reader is closed in the finally block, so the file is released even if a read
			// fails, and always before the registry writes begin.
			StreamReader sr = new StreamReader(this.txThemeFile.Text);
			try
			{
				string line;
				while ((line = sr.ReadLine()) != null)
				{
					// Only empty lines and lines starting with '[' are dropped. Every other line
					// is kept and later split as a key line.
					if (line != string.Empty && !line.StartsWith("["))
					{
						lines.Add(line);
					}
				}
			}
			finally
			{
				sr.Close();
			}
			// For example, a header plus two key lines gives a Maximum of 2, and the bar reaches 2
			// after the last pair of writes.
			pBar.Maximum = lines.Count;
			int x = 0;
			foreach (string line in lines)
			{
				// For a line such as key;\x.png;700000, fields[0] is the key path below
				// HKEY_LOCAL_MACHINE, fields[1] is the image path and fields[2] is the rank, each
				// passed on as the text that was read.
				string[] fields = line.Split(';');
				// Path.GetFileName keeps the last part of the key path, such as Notes.lnk, for the
				// status line.
				SetStatusText("Loading " + Path.GetFileName(fields[0]));
				IO.SetRegValue("HKEY_LOCAL_MACHINE\\" + fields[0], "Icon", fields[1]);
				IO.SetRegValue("HKEY_LOCAL_MACHINE\\" + fields[0], "Rank", fields[2]);
				x++;
				pBar.Value = x;
			}
			MessageBox.Show("Done", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
			this.Close();
		}

		private void SetStatusText(string text)
		{
			this.lblStatus.Text = string.Format("Status: {0}", text);
			// DoEvents lets the label and the progress bar repaint between writes, because the
			// whole loop runs on the UI thread.
			Application.DoEvents();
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
			this.txThemeFile = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.btnStart = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.pBar = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// lblStatus
			// 
			this.lblStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblStatus.Location = new System.Drawing.Point(3, 226);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(233, 16);
			this.lblStatus.Text = "Loading: ";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(4, 4);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 16);
			this.label1.Text = "Theme File:";
			// 
			// txThemeFile
			// 
			this.txThemeFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txThemeFile.Location = new System.Drawing.Point(4, 24);
			this.txThemeFile.Name = "txThemeFile";
			this.txThemeFile.Size = new System.Drawing.Size(197, 21);
			this.txThemeFile.TabIndex = 1;
			// 
			// btnBrowse
			// 
			this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnBrowse.Location = new System.Drawing.Point(207, 24);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(30, 21);
			this.btnBrowse.TabIndex = 2;
			this.btnBrowse.Text = "...";
			// 
			// btnStart
			// 
			this.btnStart.Location = new System.Drawing.Point(4, 182);
			this.btnStart.Name = "btnStart";
			this.btnStart.Size = new System.Drawing.Size(97, 28);
			this.btnStart.TabIndex = 3;
			this.btnStart.Text = "Load Theme";
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(107, 182);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 28);
			this.btnCancel.TabIndex = 4;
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
			// LoadTheme
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.pBar);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnStart);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.txThemeFile);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lblStatus);
			this.Menu = this.mainMenu1;
			this.Name = "LoadTheme";
			this.Text = "Load Theme";
			this.ResumeLayout(false);

		}
		#endregion

	}
}
