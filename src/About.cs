/*
 * Builds a window that shows the program name, the executing assembly's version, the current
 * language and its developer, all labelled through Language. Its only menu item closes it.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace WOL {
	/// <summary>
	/// Shows the program's name and version, the current language and its developer.
	/// </summary>
	public class About : System.Windows.Forms.Form {
		private System.Windows.Forms.MainMenu MainMenu;
		private System.Windows.Forms.MenuItem M_Close;
		private System.Windows.Forms.Label lText;
		private System.ComponentModel.IContainer components = null;

		public About() {
			// Must run first: it creates M_Close and lText, so setting their Text before it would
			// throw. Its fixed English texts are then overwritten by the language strings.
			InitializeComponent();
			AssemblyName an = Assembly.GetExecutingAssembly().GetName();
			this.Text = Language.GetString("LAbout");
			this.M_Close.Text = Language.GetString("LClose");
			// Each \r\n starts a new line in the label, and the blank line after the version sets
			// it apart from the language and developer lines.
			this.lText.Text = "WOLT Mobile\r\n" + Language.GetString("LVersion") + " " + an.Version.ToString() + "\r\n\r\n" +
				Language.GetString("LLanguage") + " " + Language.CurrentLanguage + "\r\n" +
				Language.GetString("LDeveloper") + " " + Language.Developer;
		}

		private void M_Close_Click(object sender, System.EventArgs e) {
			this.Close();
		}

		#region generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// Nothing here assigns components, so it stays null and this branch is skipped unless
			// something adds to it.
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
			this.MainMenu = new System.Windows.Forms.MainMenu();
			this.M_Close = new System.Windows.Forms.MenuItem();
			this.lText = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// MainMenu
			// 
			this.MainMenu.MenuItems.Add(this.M_Close);
			this.M_Close.Text = "Close";
			this.M_Close.Click += new System.EventHandler(this.M_Close_Click);
			// 
			// lText
			// 
			this.lText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lText.Name = "lText";
			this.lText.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// About
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.lText);
			this.Menu = this.MainMenu;
			this.MinimizeBox = false;
			this.Name = "About";
			this.Text = "About";
			this.ResumeLayout(false);
		}
		#endregion
		#endregion
	}
}
