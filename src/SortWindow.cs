using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using JWMD.Registry;

namespace IconChanger
{
	/// <summary>
	/// Lets the user put the shown entries in order, and saves that order as their ranks.
	/// </summary>
	public class SortWindow : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menu_Save;
		private System.Windows.Forms.MenuItem menu_Cancel;
		private System.Windows.Forms.ListBox lbItems;
		private System.Windows.Forms.Button btnUp;
		private System.Windows.Forms.Button btnDown;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public SortWindow(ArrayList items)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			InitializeControls(items);
			InitializeControlEvents();

		}

		private void InitializeControls(ArrayList items)
		{
			// The list holds the ListViewItems themselves and shows their Text. ".." is the link to
			// the parent folder, not an entry to sort.
			this.lbItems.DisplayMember = "Text";
			foreach (ListViewItem item in items)
			{
				if (item.Text != "..")
				{
					this.lbItems.Items.Add(item);
				}
			}
		}

		private void InitializeControlEvents()
		{
			this.btnUp.Click += new EventHandler(Move_Click);
			this.btnDown.Click += new EventHandler(Move_Click);
			this.menu_Save.Click += new EventHandler(menu_Save_Click);
			this.menu_Cancel.Click += new EventHandler(menu_Cancel_Click);
		}

		private void menu_Cancel_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void Move_Click(object sender, EventArgs e)
		{
			int index = this.lbItems.SelectedIndex;
			int target = (sender == btnUp) ? index - 1 : index + 1;
			if (index < 0 || target < 0 || target >= this.lbItems.Items.Count)
			{
				return;
			}
			object item = this.lbItems.Items[index];
			this.lbItems.Items.RemoveAt(index);
			this.lbItems.Items.Insert(target, item);
			this.lbItems.SelectedIndex = target;
		}

		private void menu_Save_Click(object sender, EventArgs e)
		{
			// The main list shows the highest rank first, so the top entry gets the highest rank.
			for (int i = 0; i < this.lbItems.Items.Count; i++)
			{
				TagProperties tp = (TagProperties)((ListViewItem)this.lbItems.Items[i]).Tag;
				IO.SetRegValue(@"HKEY_LOCAL_MACHINE\Security\Shell\startinfo\start" + tp.Basepath, "Rank", (this.lbItems.Items.Count - i).ToString());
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
			this.menu_Save = new System.Windows.Forms.MenuItem();
			this.menu_Cancel = new System.Windows.Forms.MenuItem();
			this.lbItems = new System.Windows.Forms.ListBox();
			this.btnUp = new System.Windows.Forms.Button();
			this.btnDown = new System.Windows.Forms.Button();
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
			// lbItems
			// 
			this.lbItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lbItems.Location = new System.Drawing.Point(4, 4);
			this.lbItems.Name = "lbItems";
			this.lbItems.Size = new System.Drawing.Size(172, 260);
			this.lbItems.TabIndex = 0;
			// 
			// btnUp
			// 
			this.btnUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnUp.Location = new System.Drawing.Point(182, 4);
			this.btnUp.Name = "btnUp";
			this.btnUp.Size = new System.Drawing.Size(55, 28);
			this.btnUp.TabIndex = 1;
			this.btnUp.Text = "Up";
			// 
			// btnDown
			// 
			this.btnDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDown.Location = new System.Drawing.Point(182, 38);
			this.btnDown.Name = "btnDown";
			this.btnDown.Size = new System.Drawing.Size(55, 28);
			this.btnDown.TabIndex = 2;
			this.btnDown.Text = "Down";
			// 
			// SortWindow
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.btnDown);
			this.Controls.Add(this.btnUp);
			this.Controls.Add(this.lbItems);
			this.Menu = this.mainMenu1;
			this.Name = "SortWindow";
			this.Text = "Sort Current Items";
			this.ResumeLayout(false);

		}
		#endregion

	}
}
