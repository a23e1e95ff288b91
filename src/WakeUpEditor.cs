/*
 * Form for waking a host that the user types in. The Wake menu item is enabled only while the host
 * and MAC fields pass validation, which is rechecked on every text change of those two fields. A
 * click copies the fields into a new WOLHost, sends the port to either the direct-address or the
 * gateway setting, and passes the host to WOL.WakeUp. All input fields share one pair of focus
 * handlers, which turn the input panel on and off.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Net.Sockets;

namespace WOL {
	public class WakeUpEditor : System.Windows.Forms.Form {
		private System.Windows.Forms.MainMenu MainMenu;
		private System.Windows.Forms.TextBox iMAC;
		private System.Windows.Forms.Label lMAC;
		private System.Windows.Forms.TextBox iName;
		private System.Windows.Forms.Label lName;
		private System.Windows.Forms.TextBox iSecureOn;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.NumericUpDown iPort;
		private System.Windows.Forms.Label lWOLPort;
		private System.Windows.Forms.MenuItem M_Wake;
		private System.Windows.Forms.MenuItem M_Close;
		private Microsoft.WindowsCE.Forms.InputPanel SIP;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Order matters here: the controls must exist before SetLanguage overwrites their designer
		/// text. SetButtons then sets the menu state for the initially empty fields.
		/// </summary>
		public WakeUpEditor() {
			InitializeComponent();
			this.SetLanguage();
			this.SetButtons();
		}

		#region setup
		private void SetButtons() {
			// The host passes if it reads as an IPv4 address or a host name. With the
			// LesserValidation setting at "1", any non-empty text also passes.
			bool b_v = ((RX.IsValidIPv4(this.iName.Text) || RX.IsValidHostName(this.iName.Text)) || (WOLApp.INI["LesserValidation"] == "1" && this.iName.Text != ""));
			bool m_v = RX.IsValidMAC(this.iMAC.Text);
			this.M_Wake.Enabled = (b_v && m_v);
		}
		private void SetLanguage() {
			this.Text = Language.GetString("LWakeUpEditor");
			this.M_Wake.Text = Language.GetString("WakeUp");
			this.M_Close.Text = Language.GetString("LClose");
			this.lName.Text = Language.GetString("Host");
			this.lMAC.Text = Language.GetString("LMAC");
			this.lWOLPort.Text = Language.GetString("LWOLPort");
		}
		#endregion

		#region events
		private void iName_TextChanged(object sender, System.EventArgs e) {
			this.SetButtons();
		}
		private void iMAC_TextChanged(object sender, System.EventArgs e) {
			this.SetButtons();
		}
		private void iName_GotFocus(object sender, System.EventArgs e) {
			this.SIP.Enabled = true;
		}
		private void iName_LostFocus(object sender, System.EventArgs e) {
			this.SIP.Enabled = false;
		}
		private void M_Wake_Click(object sender, System.EventArgs e) {
			WOLHost h = new WOLHost();
			h.Name = this.iName.Text;
			h.MAC = this.iMAC.Text;
			h.SecureOn = this.iSecureOn.Text;

			// An IPv4 entry is addressed directly on the chosen port. Any other text, such as a
			// host name, becomes the gateway, and the port goes to GatewayPort.
			if(RX.IsValidIPv4(this.iName.Text)) {
				h.IPAddresses.Add(this.iName.Text);
				h.Port = (int)this.iPort.Value;
			} else {
				h.Gateway = this.iName.Text;
				h.GatewayPort = (int)this.iPort.Value;
			}

			WOL.WakeUp(h);
			MessageBox.Show(this.iName.Text + " " + Language.GetString("GotMP"), Language.GetString("Done"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
		}
		private void M_Close_Click(object sender, System.EventArgs e) {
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
			this.M_Wake = new System.Windows.Forms.MenuItem();
			this.M_Close = new System.Windows.Forms.MenuItem();
			this.iMAC = new System.Windows.Forms.TextBox();
			this.lMAC = new System.Windows.Forms.Label();
			this.iName = new System.Windows.Forms.TextBox();
			this.lName = new System.Windows.Forms.Label();
			this.iSecureOn = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.iPort = new System.Windows.Forms.NumericUpDown();
			this.lWOLPort = new System.Windows.Forms.Label();
			this.SIP = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
			this.SuspendLayout();
			// 
			// MainMenu
			// 
			this.MainMenu.MenuItems.Add(this.M_Wake);
			this.MainMenu.MenuItems.Add(this.M_Close);
			// 
			// M_Wake
			// 
			this.M_Wake.Enabled = false;
			this.M_Wake.Text = "Wake up";
			this.M_Wake.Click += new System.EventHandler(this.M_Wake_Click);
			// 
			// M_Close
			// 
			this.M_Close.Text = "Close";
			this.M_Close.Click += new System.EventHandler(this.M_Close_Click);
			// 
			// iMAC
			// 
			this.iMAC.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.iMAC.Font = new System.Drawing.Font("Courier New", ((float)(8)), System.Drawing.FontStyle.Regular);
			this.iMAC.Location = new System.Drawing.Point(94, 30);
			this.iMAC.MaxLength = 17;
			this.iMAC.Name = "iMAC";
			this.iMAC.Size = new System.Drawing.Size(139, 19);
			this.iMAC.TabIndex = 12;
			this.iMAC.TextChanged += new System.EventHandler(this.iMAC_TextChanged);
			this.iMAC.GotFocus += new System.EventHandler(this.iName_GotFocus);
			this.iMAC.LostFocus += new System.EventHandler(this.iName_LostFocus);
			// 
			// lMAC
			// 
			this.lMAC.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lMAC.Location = new System.Drawing.Point(3, 29);
			this.lMAC.Name = "lMAC";
			this.lMAC.Size = new System.Drawing.Size(85, 20);
			this.lMAC.Text = "MAC address:";
			// 
			// iName
			// 
			this.iName.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this.iName.Location = new System.Drawing.Point(94, 3);
			this.iName.MaxLength = 254;
			this.iName.Name = "iName";
			this.iName.Size = new System.Drawing.Size(143, 21);
			this.iName.TabIndex = 11;
			this.iName.TextChanged += new System.EventHandler(this.iName_TextChanged);
			this.iName.GotFocus += new System.EventHandler(this.iName_GotFocus);
			this.iName.LostFocus += new System.EventHandler(this.iName_LostFocus);
			// 
			// lName
			// 
			this.lName.Location = new System.Drawing.Point(3, 4);
			this.lName.Name = "lName";
			this.lName.Size = new System.Drawing.Size(85, 20);
			this.lName.Text = "Host:";
			// 
			// iSecureOn
			// 
			this.iSecureOn.Location = new System.Drawing.Point(94, 83);
			this.iSecureOn.MaxLength = 6;
			this.iSecureOn.Name = "iSecureOn";
			this.iSecureOn.PasswordChar = '*';
			this.iSecureOn.Size = new System.Drawing.Size(97, 21);
			this.iSecureOn.TabIndex = 18;
			this.iSecureOn.GotFocus += new System.EventHandler(this.iName_GotFocus);
			this.iSecureOn.LostFocus += new System.EventHandler(this.iName_LostFocus);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(3, 84);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(70, 20);
			this.label6.Text = "SecureOn:";
			// 
			// iPort
			// 
			this.iPort.Location = new System.Drawing.Point(94, 55);
			this.iPort.Maximum = new System.Decimal(new int[] {
																 65535,
																 0,
																 0,
																 0});
			this.iPort.Name = "iPort";
			this.iPort.Size = new System.Drawing.Size(97, 22);
			this.iPort.TabIndex = 17;
			this.iPort.Value = new System.Decimal(new int[] {
																7,
																0,
																0,
																0});
			this.iPort.GotFocus += new System.EventHandler(this.iName_GotFocus);
			this.iPort.LostFocus += new System.EventHandler(this.iName_LostFocus);
			// 
			// lWOLPort
			// 
			this.lWOLPort.Location = new System.Drawing.Point(3, 57);
			this.lWOLPort.Name = "lWOLPort";
			this.lWOLPort.Size = new System.Drawing.Size(70, 20);
			this.lWOLPort.Text = "WOL port:";
			// 
			// WakeUpEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.iSecureOn);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.iPort);
			this.Controls.Add(this.lWOLPort);
			this.Controls.Add(this.iMAC);
			this.Controls.Add(this.lMAC);
			this.Controls.Add(this.iName);
			this.Controls.Add(this.lName);
			this.Menu = this.MainMenu;
			this.MinimizeBox = false;
			this.Name = "WakeUpEditor";
			this.Text = "Wake up host";
			this.ResumeLayout(false);
		}
		#endregion
		#endregion
	}
}
