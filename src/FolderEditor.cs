/*
 * Edits the name of one WOLFolder in a small form with a Save and a Cancel menu item. The
 * constructor fills the text box from the folder, and every text change re-runs SetButtons, which
 * keeps Save disabled while the box is empty. Save copies the text into the folder and closes with
 * OK. Cancel closes with Cancel and leaves the folder as it was, since nothing is written before
 * Save. The input panel shows only while the name box has focus.
 */
using System;
using System.Windows.Forms;

namespace WOL {
	/// <summary>
	/// Form for naming a folder. Save writes the name into the folder; the caller checks it.
	/// </summary>
	public class FolderEditor : System.Windows.Forms.Form {
		private System.Windows.Forms.MainMenu MainMenu;
		private System.Windows.Forms.MenuItem M_Save;
		private System.Windows.Forms.MenuItem M_Cancel;
		private System.Windows.Forms.TextBox iName;
		private System.Windows.Forms.Label lName;
		private Microsoft.WindowsCE.Forms.InputPanel SIP;
		private System.ComponentModel.IContainer components = null;

		private WOLFolder Folder;

		/// <summary>
		/// InitializeComponent must come first because it creates every control the later lines
		/// set. Setting Text to an empty name raises no TextChanged, so SetButtons is also called
		/// explicitly.
		/// </summary>
		public FolderEditor(WOLFolder folder) {
			InitializeComponent();
			this.SetLanguage();
			this.Folder = folder;
			this.iName.Text = folder.Name;
			this.SetButtons();
		}

		#region setup
		private void SetButtons() {
			// Only the empty string disables Save; a name of spaces alone still enables it.
			this.M_Save.Enabled = this.iName.Text != "";
		}
		private void SetLanguage() {
			this.Text = Language.GetString("LFolderEditor");
			this.M_Save.Text = Language.GetString("LSave");
			this.M_Cancel.Text = Language.GetString("LCancel");
			this.lName.Text = Language.GetString("LName");
		}
		#endregion

		#region events
		private void iName_TextChanged(object sender, System.EventArgs e) {
			this.SetButtons();
		}
		private void iName_GotFocus(object sender, System.EventArgs e) {
			this.SIP.Enabled = true;
		}
		private void iName_LostFocus(object sender, System.EventArgs e) {
			this.SIP.Enabled = false;
		}
		private void M_Save_Click(object sender, System.EventArgs e) {
			this.Folder.Name = this.iName.Text;
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
		private void M_Cancel_Click(object sender, System.EventArgs e) {
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}
		#endregion
		#region generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if(disposing && components != null) {
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.MainMenu = new System.Windows.Forms.MainMenu();
			this.M_Save = new System.Windows.Forms.MenuItem();
			this.M_Cancel = new System.Windows.Forms.MenuItem();
			this.iName = new System.Windows.Forms.TextBox();
			this.lName = new System.Windows.Forms.Label();
			this.SIP = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
			this.SuspendLayout();
			// 
			// MainMenu
			// 
			this.MainMenu.MenuItems.Add(this.M_Save);
			this.MainMenu.MenuItems.Add(this.M_Cancel);
			this.M_Save.Enabled = false;
			this.M_Save.Text = "Save";
			this.M_Save.Click += new System.EventHandler(this.M_Save_Click);
			this.M_Cancel.Text = "Cancel";
			this.M_Cancel.Click += new System.EventHandler(this.M_Cancel_Click);
			// 
			// iName
			// 
			this.iName.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.iName.Location = new System.Drawing.Point(94, 3);
			this.iName.MaxLength = 254;
			this.iName.Name = "iName";
			this.iName.Size = new System.Drawing.Size(143, 21);
			this.iName.TabIndex = 0;
			this.iName.TextChanged += new System.EventHandler(this.iName_TextChanged);
			this.iName.GotFocus += new System.EventHandler(this.iName_GotFocus);
			this.iName.LostFocus += new System.EventHandler(this.iName_LostFocus);
			// 
			// lName
			// 
			this.lName.Location = new System.Drawing.Point(3, 4);
			this.lName.Name = "lName";
			this.lName.Size = new System.Drawing.Size(85, 20);
			this.lName.Text = "Name:";
			// 
			// FolderEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.iName);
			this.Controls.Add(this.lName);
			this.Menu = this.MainMenu;
			this.MinimizeBox = false;
			this.Name = "FolderEditor";
			this.Text = "Folder";
			this.ResumeLayout(false);
		}
		#endregion
		#endregion
	}
}
