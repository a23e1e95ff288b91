/*
 * Edits one WOLHost in a scrolling form of eleven labeled input rows. The constructor first takes
 * a snapshot of the host's serialized data and folder. It then fills the fields and builds two
 * lists that map combo box indexes back to folder objects and stored type strings. Text changes in
 * the name, IP and MAC boxes re-run SetButtons, which gates Save. Save writes every field straight
 * into the host and closes with OK. Cancel writes the snapshot back through SetData, restores the
 * folder and closes with Cancel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace WOL {
	/// <summary>
	/// Form for editing one host. Save writes the values into the host, its folder included; the
	/// caller moves the host into that folder.
	/// </summary>
	public class HostEditor : System.Windows.Forms.Form {
		private System.Windows.Forms.MainMenu MainMenu;
		private System.Windows.Forms.MenuItem M_Save;
		private System.Windows.Forms.MenuItem M_Cancel;
		private System.Windows.Forms.TextBox iName;
		private System.Windows.Forms.Label lName;
		private System.Windows.Forms.TextBox iIP;
		private System.Windows.Forms.Label lIP;
		private System.Windows.Forms.TextBox iMAC;
		private System.Windows.Forms.Label lMAC;
		private System.Windows.Forms.TextBox iComment;
		private System.Windows.Forms.Label lComment;
		private System.Windows.Forms.TextBox iWorkGroup;
		private System.Windows.Forms.Label lWorkGroup;
		private System.Windows.Forms.ComboBox iFolder;
		private System.Windows.Forms.Label lFolder;
		private System.Windows.Forms.ComboBox iType;
		private System.Windows.Forms.Label lType;
		private System.Windows.Forms.NumericUpDown iPort;
		private System.Windows.Forms.Label lWOLPort;
		private System.Windows.Forms.TextBox iGateway;
		private System.Windows.Forms.Label lGateway;
		private System.Windows.Forms.NumericUpDown iGatewayPort;
		private System.Windows.Forms.Label lGatewayPort;
		private System.Windows.Forms.TextBox iSecureOn;
		private System.Windows.Forms.Label lSecureOn;
		private Microsoft.WindowsCE.Forms.InputPanel SIP;
		private System.ComponentModel.IContainer components = null;

		private WOLHost Host;
		/// <summary>
		/// The host's values and folder as the editor found them; Cancel puts them back, also after
		/// a Save that the caller refused.
		/// </summary>
		private string OldData;
		/// <summary>
		/// Kept apart from OldData because SetData only reads a stored folder GUID and never
		/// assigns the Folder object, so restoring the data alone would leave the host in the new
		/// folder.
		/// </summary>
		private WOLFolder OldFolder;
		/// <summary>
		/// The folders and types in the order of the boxes' items.
		/// </summary>
		private List<WOLFolder> Folders = new List<WOLFolder>();
		/// <summary>
		/// Parallel to iType's items: Types[i] is the stored string for item i, so index 0 holds ""
		/// and index 2 holds "SERVER".
		/// </summary>
		private List<string> Types = new List<string>();

		public HostEditor(WOLHost host) : this(host, host.Folder) {
		}

		/// <summary>
		/// Opens on the host's values and on the given folder.
		/// </summary>
		public HostEditor(WOLHost host, WOLFolder folder) {
			InitializeComponent();
			this.SetLanguage();
			this.Host = host;
			// Taken before any field is set, so it holds the host exactly as it came in.
			this.OldData = ((IObjectSerializable)host).GetData();
			this.OldFolder = host.Folder;

			this.iName.Text = host.Name;
			this.iIP.Text = host.IPAddress;
			this.iMAC.Text = host.MAC;
			this.iComment.Text = host.Comment;
			this.iWorkGroup.Text = host.WorkGroup;
			// The port boxes accept 0 to 65535; the maxima are set in InitializeComponent and the
			// minimum is left at its default.
			this.iPort.Value = host.Port;
			this.iGateway.Text = host.Gateway;
			this.iGatewayPort.Value = host.GatewayPort;
			this.iSecureOn.Text = host.SecureOn != null ? host.SecureOn : "";

			// Lists the root and all its descendants, depth first. IndexOf gives -1 for a folder
			// that is not in the tree, and Math.Max turns that into 0, the root.
			this.AddFolder(WOLApp.WORKSPACE.RootFolder);
			this.iFolder.SelectedIndex = Math.Max(0, this.Folders.IndexOf(folder));

			// Built-in types are stored as their tree tags, user types as ":" and their GUID.
			this.AddType("", "(" + Language.GetString("LNone") + ")");
			this.AddType("WORKSTATION", Language.GetString("LWorkstation"));
			this.AddType("SERVER", Language.GetString("LServer"));
			this.AddType("GATEWAY", Language.GetString("LGateway"));
			this.AddType("PRINTER", Language.GetString("LPrinter"));
			this.AddType("SCANNER", Language.GetString("LScanner"));
			foreach(WOLDeviceType dt in WOLDeviceType.AllTypes) {
				this.AddType(":" + dt.GUID, dt.Name);
			}
			// Built the way type strings are stored in Types, so IndexOf can find it. A user type
			// becomes ":" plus its GUID, and a built-in tag is upper-cased, so "server" becomes
			// "SERVER" at index 2. An unknown tag gives -1 and falls back to index 0, "(None)".
			string type = host.IsUserDevice ? ":" + host.UserDeviceType : host.DeviceType.ToUpper();
			this.iType.SelectedIndex = Math.Max(0, this.Types.IndexOf(type));

			this.SetButtons();
		}

		#region setup
		/// <summary>
		/// Adds the folder and then recurses into each child. A root holding A (which has child B)
		/// and C is therefore listed as root, A, B, C in both Folders and iFolder.
		/// </summary>
		private void AddFolder(WOLFolder folder) {
			this.Folders.Add(folder);
			this.iFolder.Items.Add(folder.FullFolderName);
			foreach(WOLFolder f in folder.Folders) {
				this.AddFolder(f);
			}
		}
		private void AddType(string type, string name) {
			this.Types.Add(type);
			this.iType.Items.Add(name);
		}
		/// <summary>
		/// Save is enabled as the wake-up editor enables Wake, and only while the IP is empty or
		/// valid.
		/// </summary>
		private void SetButtons() {
			// b_v: the name must be a valid IPv4 address or host name, or merely non-empty when
			// the settings' LesserValidation is "1". m_v: the MAC must be valid. i_v: the IP may
			// be empty, or otherwise must be valid.
			bool b_v = ((RX.IsValidIPv4(this.iName.Text) || RX.IsValidHostName(this.iName.Text)) || (WOLApp.INI["LesserValidation"] == "1" && this.iName.Text != ""));
			bool m_v = RX.IsValidMAC(this.iMAC.Text);
			bool i_v = this.iIP.Text == "" || RX.IsValidIP(this.iIP.Text);
			this.M_Save.Enabled = (b_v && m_v && i_v);
		}
		private void SetLanguage() {
			this.Text = Language.GetString("LHostEditor");
			this.M_Save.Text = Language.GetString("LSave");
			this.M_Cancel.Text = Language.GetString("LCancel");
			this.lName.Text = Language.GetString("Host");
			this.lIP.Text = Language.GetString("LIP");
			this.lMAC.Text = Language.GetString("LMAC");
			this.lComment.Text = Language.GetString("LComment");
			this.lWorkGroup.Text = Language.GetString("LWorkGroup");
			this.lFolder.Text = Language.GetString("Folder");
			this.lType.Text = Language.GetString("LDeviceType");
			this.lWOLPort.Text = Language.GetString("LWOLPort");
			this.lGateway.Text = Language.GetString("LGateway");
			this.lGatewayPort.Text = Language.GetString("LGatewayPort");
		}
		#endregion

		#region events
		/// <summary>
		/// Hooked to TextChanged of the name, IP and MAC boxes, so Save is checked again on each
		/// edit of any of them.
		/// </summary>
		private void iName_TextChanged(object sender, System.EventArgs e) {
			this.SetButtons();
		}
		/// <summary>
		/// Shared by every input field, so the input panel shows while any of them has focus.
		/// </summary>
		private void iName_GotFocus(object sender, System.EventArgs e) {
			this.SIP.Enabled = true;
		}
		private void iName_LostFocus(object sender, System.EventArgs e) {
			this.SIP.Enabled = false;
		}
		private void M_Save_Click(object sender, System.EventArgs e) {
			this.Host.Name = this.iName.Text;
			// After Save the host keeps at most one address. A host with two addresses showed only
			// the first in the box, and the list is rebuilt from that box alone.
			this.Host.IPAddresses.Clear();
			if(this.iIP.Text != "") {
				this.Host.IPAddresses.Add(this.iIP.Text);
			}
			this.Host.MAC = this.iMAC.Text;
			this.Host.Comment = this.iComment.Text;
			this.Host.WorkGroup = this.iWorkGroup.Text;
			this.Host.Folder = this.Folders[this.iFolder.SelectedIndex];
			string type = this.Types[this.iType.SelectedIndex];
			// A ":"-prefixed entry is a user type: DeviceType becomes "" and UserDeviceType gets
			// the GUID after the colon. A built-in tag goes to DeviceType with UserDeviceType "".
			// The "(None)" entry leaves both empty.
			this.Host.DeviceType = type.StartsWith(":") ? "" : type;
			this.Host.UserDeviceType = type.StartsWith(":") ? type.Substring(1) : "";
			this.Host.Port = (int)this.iPort.Value;
			this.Host.Gateway = this.iGateway.Text;
			this.Host.GatewayPort = (int)this.iGatewayPort.Value;
			// An empty box becomes null through the SecureOn setter.
			this.Host.SecureOn = this.iSecureOn.Text;
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
		private void M_Cancel_Click(object sender, System.EventArgs e) {
			((IObjectSerializable)this.Host).SetData(this.OldData);
			this.Host.Folder = this.OldFolder;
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
		/// Places one input at x 94 and its label at x 3 on row n, with rows 27 pixels apart. The
		/// input sits at y = 3 + 27n, so row 10 is at 273, below the 268-pixel client area;
		/// AutoScroll makes it reachable. TabIndex = row gives a top-to-bottom tab order, and every
		/// input shares the focus handlers that show and hide the input panel.
		/// </summary>
		private Label AddRow(Control input, int row) {
			Label label = new Label();
			label.Location = new System.Drawing.Point(3, 4 + 27 * row);
			label.Size = new System.Drawing.Size(85, 20);
			input.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			input.Location = new System.Drawing.Point(94, 3 + 27 * row);
			input.Size = new System.Drawing.Size(139, 21);
			input.TabIndex = row;
			input.GotFocus += new System.EventHandler(this.iName_GotFocus);
			input.LostFocus += new System.EventHandler(this.iName_LostFocus);
			this.Controls.Add(input);
			this.Controls.Add(label);
			return label;
		}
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
			this.iIP = new System.Windows.Forms.TextBox();
			this.iMAC = new System.Windows.Forms.TextBox();
			this.iComment = new System.Windows.Forms.TextBox();
			this.iWorkGroup = new System.Windows.Forms.TextBox();
			this.iFolder = new System.Windows.Forms.ComboBox();
			this.iType = new System.Windows.Forms.ComboBox();
			this.iPort = new System.Windows.Forms.NumericUpDown();
			this.iGateway = new System.Windows.Forms.TextBox();
			this.iGatewayPort = new System.Windows.Forms.NumericUpDown();
			this.iSecureOn = new System.Windows.Forms.TextBox();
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
			// rows
			// 
			this.lName = this.AddRow(this.iName, 0);
			this.iName.MaxLength = 254;
			this.iName.TextChanged += new System.EventHandler(this.iName_TextChanged);
			this.lIP = this.AddRow(this.iIP, 1);
			this.iIP.TextChanged += new System.EventHandler(this.iName_TextChanged);
			this.lMAC = this.AddRow(this.iMAC, 2);
			this.iMAC.MaxLength = 17;
			this.iMAC.TextChanged += new System.EventHandler(this.iName_TextChanged);
			this.lComment = this.AddRow(this.iComment, 3);
			this.lWorkGroup = this.AddRow(this.iWorkGroup, 4);
			this.lFolder = this.AddRow(this.iFolder, 5);
			this.iFolder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lType = this.AddRow(this.iType, 6);
			this.iType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lWOLPort = this.AddRow(this.iPort, 7);
			this.iPort.Maximum = new System.Decimal(65535);
			this.lGateway = this.AddRow(this.iGateway, 8);
			this.lGatewayPort = this.AddRow(this.iGatewayPort, 9);
			this.iGatewayPort.Maximum = new System.Decimal(65535);
			this.lSecureOn = this.AddRow(this.iSecureOn, 10);
			this.lSecureOn.Text = "SecureOn:";
			this.iSecureOn.MaxLength = 6;
			this.iSecureOn.PasswordChar = '*';
			// 
			// HostEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Menu = this.MainMenu;
			this.MinimizeBox = false;
			this.Name = "HostEditor";
			this.Text = "Host";
			this.ResumeLayout(false);
		}
		#endregion
		#endregion
	}
}
