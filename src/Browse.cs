using System;
using System.Drawing;
using System.Windows.Forms;

namespace IconChanger
{
	/// <summary>
	/// Lets the user pick a document matching the given filter.
	/// </summary>
	public class Browse : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		/// <summary>
		/// Stays empty when the form is closed without a document being activated, so callers must
		/// treat empty as "nothing picked".
		/// </summary>
		public string SelectedFile = string.Empty;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Builds the picker in code after InitializeComponent, so the document list fills the
		/// whole client area and uses the caller's filter string.
		/// </summary>
		public Browse(string filters)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			Microsoft.WindowsCE.Forms.DocumentList list = new Microsoft.WindowsCE.Forms.DocumentList();
			list.Filter = filters;
			list.Dock = DockStyle.Fill;
			list.DocumentActivated += new Microsoft.WindowsCE.Forms.DocumentListEventHandler(list_DocumentActivated);
			this.Controls.Add(list);

		}

		private void list_DocumentActivated(Object sender, Microsoft.WindowsCE.Forms.DocumentListEventArgs e)
		{
			// Stored before Close so the caller can read it after ShowDialog returns.
			SelectedFile = e.Path;
			Close();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if ( components != null )
					components.Dispose();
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
			this.SuspendLayout();
			// 
			// Browse
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Menu = this.mainMenu1;
			this.Name = "Browse";
			this.Text = "Select Files";
			this.ResumeLayout(false);

		}
		#endregion

	}
}
