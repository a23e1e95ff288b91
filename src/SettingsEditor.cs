/*
 * A Windows CE settings form that reads the application's INI store into its controls on load and
 * writes each edit back as soon as the control raises its change event. The General, WOL and SMS
 * tabs store checkboxes as "1"/"0", the port as a number string, and the SecureOn and SMS password
 * texts through WOLApp.Crypter. The Device types tab lists every WOLDeviceType sorted by name. It
 * adds default types as "DeviceType_" INI entries and other types to the workspace root folder,
 * and removes them from there. Closing restarts the SMS service to match the SMS checkbox, and
 * captions come from Language and refresh when the language changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;



namespace WOL
{
    public class SettingsEditor : System.Windows.Forms.Form
    {
        #region User Interface
        private MainMenu MainMenu;
        private MenuItem M_Close;

        private TabControl Tabs;
        private TabPage tGeneral;
        private TabPage tWOL;
        private TabPage tSMS;

        private CheckBox iAutosave;
        private CheckBox iAutoopen;
        private TextBox iSecureOn;
        private Label label2;
        private NumericUpDown iPort;
        private Label label1;
        private TextBox iPwd;
        private Label lPwd;
        private CheckBox iSMS;
        private CheckBox iRespond;
        private CheckBox iDelete;

        /// <summary>
        /// The input panel is paired with pSIP, a panel docked at the bottom whose height follows
        /// the panel so the tabs shrink above the on-screen keyboard.
        /// </summary>
        private Microsoft.WindowsCE.Forms.InputPanel SIP;
        private Panel pSIP;
        private ComboBox iLanguage;
        private Label lLanguage;
        #endregion

        public SettingsEditor()
        {
            InitializeComponent();
            // The event is reached through the Language type itself, so Dispose must remove this
            // handler or the closed form stays referenced and keeps relabelling.
            Language.LanguageChanged += new Language.LanguageChangedDelegate(Language_LanguageChanged);

            // selected takes Items.Count before the Add, which is the index the matching item
            // receives; with languages A, B, C and current B it ends as 1, and it stays 0 if
            // nothing matches.
            int selected = 0;
            foreach (String s in Language.Languages)
            {
                if (s == Language.CurrentLanguage) selected = this.iLanguage.Items.Count;
                iLanguage.Items.Add(s);
            }
            // Setting SelectedIndex raises SelectedIndexChanged, but _Initalizing is still true,
            // so the handler neither reassigns the language nor writes the INI.
            iLanguage.SelectedIndex = selected;

            ListTypes();

            // Cleared only after the combo box is filled, so later user selections are applied.
            _Initalizing = false;

            SetLanguage();
            Cursor.Current = Cursors.Default;
        }

        #region Language
        void Language_LanguageChanged(string language)
        {
            SetLanguage();
        }

        /// <summary>
        /// Any exception is logged, and the captions after the failing assignment keep their
        /// previous text.
        /// </summary>
        void SetLanguage()
        {
            try
            {
                this.Text = Language.GetString("LWoltSettings");

                tDevices.Text = Language.GetString("LDevices");
                this.lTypes.Columns[0].Text = Language.GetString("LName");
                this.bRemove.Text = Language.GetString("LDelete");
                this.lName.Text = Language.GetString("LName");
                this.bChooseBig.Text = Language.GetString("LChoose");
                this.bChooseSmall.Text = Language.GetString("LChoose");
                this.bRemoveSymbol.Text = Language.GetString("LRemoveSymbols");
                this.bAdd.Text = Language.GetString("LAdd");
                this.bPassword.Text = Language.GetString("LPassword");
                this.iValidation.Text = Language.GetString("LLesserValidation");

                this.iAutoopen.Text = Language.GetString("LOpenLast");
                this.iAutosave.Text = Language.GetString("LAutoSave");
                this.iSMS.Text = Language.GetString("LSMSHandling");
                this.iRespond.Text = Language.GetString("LSendResponseSMS");
                this.iDelete.Text = Language.GetString("LDeleteSMS");
                this.lPwd.Text = Language.GetString("LPwd") + ":";
                this.lLanguage.Text = Language.GetString("LLanguage");

                M_Close.Text = Language.GetString("LClose");

                tGeneral.Text = Language.GetString("LGeneral");
            }
            catch (Exception ex) { DEV.Debug(ex.ToString(), DEV.DebugLevel.Exceptions); }
        }
        #endregion

        #region General Settings

        private void M_Close_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Checkbox settings are written as "1" or "0"; SettingsEditor_Load compares against "1",
        /// so any other stored value reads as unchecked.
        /// </summary>
        private void iAutoopen_CheckStateChanged(object sender, EventArgs e)
        {
            WOLApp.INI["AutoOpen"] = iAutoopen.Checked ? "1" : "0";
        }

        private void iAutosave_CheckStateChanged(object sender, EventArgs e)
        {
            WOLApp.INI["AutoSave"] = iAutosave.Checked ? "1" : "0";
        }

        private void iPort_ValueChanged(object sender, EventArgs e)
        {
            WOLApp.INI["Port"] = iPort.Value.ToString();
        }

        private void iSecureOn_TextChanged(object sender, EventArgs e)
        {
            // Empty text is stored as an empty string rather than encrypted, which matches Load
            // skipping decryption for empty values.
            WOLApp.INI["SecureOn"] = (iSecureOn.Text == "") ? "" : WOLApp.Crypter.Encrypt(iSecureOn.Text);
        }

        private void iSMS_CheckStateChanged(object sender, EventArgs e)
        {
            WOLApp.INI["SMS"] = iSMS.Checked ? "1" : "0";
        }

        private void iPwd_TextChanged(object sender, EventArgs e)
        {
            WOLApp.INI["SMSPwd"] = (iPwd.Text == "") ? "" : WOLApp.Crypter.Encrypt(iPwd.Text);
        }

        private void iRespond_CheckStateChanged(object sender, EventArgs e)
        {
            WOLApp.INI["SMSRespond"] = iRespond.Checked ? "1" : "0";
        }

        private void SettingsEditor_Load(object sender, EventArgs e)
        {
            // Assigning control values here raises their change handlers, which write the same
            // values back to the INI.
            iAutoopen.Checked = WOLApp.INI["AutoOpen"] == "1";
            iAutosave.Checked = WOLApp.INI["AutoSave"] == "1";

            if (WOLApp.INI["Port"] != "")
            {
                decimal Port;
                // An unparsable or out-of-range port falls back to 7, so "abc" or "70000" both
                // show 7, keeping the value inside the control's 0 to 65535 range.
                if (!decimal.TryParse(WOLApp.INI["Port"], out Port)) Port = 7;
                if (Port < 0 || Port > 65535) Port = 7;
                iPort.Value = Port;
            }

            if (WOLApp.INI["SecureOn"] != "")
            {
                // A value that fails to decrypt is ignored and the field stays empty; a successful
                // assignment raises TextChanged, which encrypts and stores it again.
                try { iSecureOn.Text = WOLApp.Crypter.Decrypt(WOLApp.INI["SecureOn"]); }
                catch { }
            }

            iSMS.Checked = WOLApp.INI["SMS"] == "1";
            if (WOLApp.INI["SMSPwd"] != "")
            {
                try { iPwd.Text = WOLApp.Crypter.Decrypt(WOLApp.INI["SMSPwd"]); }
                catch { }
            }
            iRespond.Checked = WOLApp.INI["SMSRespond"] == "1";
            iDelete.Checked = WOLApp.INI["SMSDelete"] == "1";
            iValidation.Checked = WOLApp.INI["LesserValidation"] == "1";
        }

        /// <summary>
        /// The SMS service is always stopped and then started again only when SMS handling is
        /// checked, so the service runs with the settings as they are when the form closes.
        /// </summary>
        private void SettingsEditor_Closing(object sender, CancelEventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            Program.GUI.StopSMSService();
            if (iSMS.Checked) Program.GUI.RunSMSService();
        }

        private void iDelete_CheckStateChanged(object sender, EventArgs e)
        {
            WOLApp.INI["SMSDelete"] = iDelete.Checked ? "1" : "0";
        }

        /// <summary>
        /// Layout is suspended so that showing and resizing pSIP causes a single relayout of the
        /// filled tab control.
        /// </summary>
        private void SIP_EnabledChanged(object sender, EventArgs e)
        {
            this.SuspendLayout();
            pSIP.Visible = SIP.Enabled;
            pSIP.Height = this.SIP.Bounds.Height;

            this.ResumeLayout();
        }

        /// <summary>
        /// Shared by the focus events of iSecureOn, iPort, iPwd and iName, so the keyboard appears
        /// for every text or number input.
        /// </summary>
        private void iPwd_GotFocus(object sender, EventArgs e)
        {
            SIP.Enabled = true;
        }

        private void iPwd_LostFocus(object sender, EventArgs e)
        {
            SIP.Enabled = false;
        }

        /// <summary>
        /// Ignored while the constructor fills the list; afterwards the choice is applied and
        /// persisted under "Language".
        /// </summary>
        private void iLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Initalizing) return;
            Language.CurrentLanguage = (string)iLanguage.SelectedItem;
            WOLApp.INI["Language"] = Language.CurrentLanguage;
        }

        /// <summary>
        /// Nothing changes when the dialog is cancelled; otherwise the password is cleared (set to
        /// null) if Remove is set, or replaced by the dialog's first password field.
        /// </summary>
        private void bPassword_Click(object sender, EventArgs e)
        {
            using (PasswordEditor pe = new PasswordEditor())
            {
                pe.ShowDialog();
                if (!pe.Canceled)
                {
                    if (pe.Remove)
                        WOLApp.INI.Password = null;
                    else
                        WOLApp.INI.Password = pe.iPwdA.Text;
                }
            }
            GC.Collect();
        }

        private void iValidation_CheckStateChanged(object sender, EventArgs e)
        {
            WOLApp.INI["LesserValidation"] = this.iValidation.Checked ? "1" : "0";
        }

        #endregion

        #region Device Types

        /// <summary>
        /// Recomputes button states: removing needs a selection (the context menu item follows
        /// bRemove), adding needs a non-empty name, and clearing symbols needs at least one image.
        /// </summary>
        void SetOptions()
        {
            this.bRemove.Enabled = lTypes.SelectedIndices.Count > 0;
            DevicesMenu_Remove.Enabled = bRemove.Enabled;
            bAdd.Enabled = iName.Text != "";
            bRemoveSymbol.Enabled = pSmall.Image != null || pBig.Image != null;
        }

        private void lTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetOptions();
        }

        /// <summary>
        /// Asks for confirmation with "No" as the default button, then resolves all selected items
        /// to device types before changing anything, because ListTypes afterwards rebuilds the
        /// list.
        /// </summary>
        private void bRemove_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(Language.GetString("T_RemoveDevice"), Language.GetString("H_RemoveDevice"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No) return;

            Cursor.Current = Cursors.WaitCursor;
            List<WOLDeviceType> RemoveDeviceTypes = new List<WOLDeviceType>();
            foreach (int i in lTypes.SelectedIndices)
            {
                // Each list item's Tag holds the type's GUID, set in ListTypes.
                string GUID = (string)lTypes.Items[i].Tag;
                WOLDeviceType d = WOLDeviceType.GetAllDeviceType(GUID);
                if (d != null)
                    RemoveDeviceTypes.Add(d);
            }

            bool Changed = false;
            foreach (WOLDeviceType wdt in RemoveDeviceTypes)
            {
                // A default type is not dropped. It is made non-default, added to the workspace
                // root folder if the folder lacks it, and its INI entry is emptied.
                if (wdt.Default)
                {
                    wdt.Default = false;
                    if (WOLApp.WORKSPACE.RootFolder.GetDeviceType(wdt.GUID) == null)
                    {
                        WOLApp.WORKSPACE.RootFolder.DeviceTypes.Add(wdt);
                        Changed = true;
                    }
                    WOLApp.INI["DeviceType_" + wdt.GUID] = "";
                }
                else
                {
                    // Hosts using the removed type lose their user device type and get a fresh
                    // Updated time before the type leaves the root folder.
                    foreach (WOLHost wh in WOLApp.WORKSPACE.RootFolder.GetUserDeviceType(wdt.GUID, true))
                    {
                        wh.UserDeviceType = "";
                        wh.Updated = DateTime.Now;
                        Changed = true;
                    }
                    WOLApp.WORKSPACE.RootFolder.DeviceTypes.Remove(WOLApp.WORKSPACE.RootFolder.GetDeviceType(wdt.GUID));
                    Changed = true;
                }
            }
            // Marks the workspace unsaved only when something in it was modified.
            if (Changed) WOLApp.WORKSPACE.Saved = false;

            ListTypes();
            SetOptions();
            Cursor.Current = Cursors.Default;
        }
        
        bool _Initalizing = true;
        /// <summary>
        /// Rebuilds the image list and items together, so each item's ImageIndex is the position of
        /// the small icon just appended (Count - 1).
        /// </summary>
        void ListTypes()
        {
            lTypes.BeginUpdate();
            this.lTypes.SuspendLayout();
            TypeImages.Images.Clear();
            this.lTypes.Items.Clear();

            SortedList<string, ListViewItem> Sorted = new SortedList<string, ListViewItem>();

            foreach (WOLDeviceType dt in WOLDeviceType.AllTypes)
            {
                TypeImages.Images.Add(dt.SmallIcon);

                ListViewItem i = new ListViewItem();
                i.Tag = dt.GUID;
                i.Text = dt.Name;
                // The second column, headed "D", shows the type's DefaultView value.
                i.SubItems.Add(dt.DefaultView);
                i.ImageIndex = TypeImages.Images.Count - 1;

                // Keyed by name: two types both named "PC" give one row (the later one), although
                // both icons are added to the image list.
                Sorted[dt.Name] = i;
            }
            foreach (KeyValuePair<string, ListViewItem> item in Sorted)
                this.lTypes.Items.Add(item.Value);
            

            this.lTypes.ResumeLayout(true);
            lTypes.EndUpdate();
        }

        private void iName_TextChanged(object sender, EventArgs e)
        {
            SetOptions();
        }

        private void bChooseSmall_Click(object sender, EventArgs e)
        {
            if (ofd.ShowDialog() == DialogResult.Cancel) return;
            ChooseImage(pSmall);
        }

        private void bChooseBig_Click(object sender, EventArgs e)
        {
            if (ofd.ShowDialog() == DialogResult.Cancel) return;
            ChooseImage(pBig);
        }

        /// <summary>
        /// The picked file must match the picture box's size exactly, 16x16 for the small symbol
        /// and 32x32 for the big one. A mismatched bitmap is disposed and rejected, and load errors
        /// are logged and shown.
        /// </summary>
        void ChooseImage(PictureBox p)
        {
            try
            {
                Image img = new Bitmap(ofd.FileName);
                if (!img.Size.Equals(p.Size))
                {
                    img.Dispose();
                    MessageBox.Show(Language.GetString("T_ImageSize") + " (" + p.Size.Width + "x" + p.Size.Height + " px)", Language.GetString("H_ImageSize"), MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    return;
                }
                p.Image = img;
                SetOptions();
            }
            catch (Exception ex)
            {
                DEV.Debug(ex.ToString(), DEV.DebugLevel.Exceptions);
                MessageBox.Show(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            }
        }

        private void bRemoveSymbol_Click(object sender, EventArgs e)
        {
            pSmall.Image = null;
            pBig.Image = null;
            SetOptions();
        }

        /// <summary>
        /// A default type is serialized into an INI entry keyed by its GUID and is not placed in
        /// the workspace. Any other type goes into the root folder and marks the workspace unsaved.
        /// The input fields are then cleared for the next entry.
        /// </summary>
        private void bAdd_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            WOLDeviceType dt = new WOLDeviceType();
            dt.Name = iName.Text;
            dt.SmallIcon = pSmall.Image;
            dt.BigIcon = pBig.Image;
            dt.Default = iDefault.Checked;
            if (dt.Default)
            {
                WOLApp.INI["DeviceType_"+dt.GUID] = ((IObjectSerializable)dt).GetData();
            }
            else
            {
                WOLApp.WORKSPACE.RootFolder.DeviceTypes.Add(dt);
                WOLApp.WORKSPACE.Saved = false;
            }
            // Clearing the name raises iName_TextChanged, which disables bAdd through SetOptions.
            iName.Text = "";
            pSmall.Image = null;
            pBig.Image = null;
            this.iDefault.Checked = false;
            ListTypes();
            SetOptions();
            iName.Focus();
            Cursor.Current = Cursors.Default;
        }

        #endregion

        #region MSC
        /// <summary>
        /// Removal with a new delegate instance works because delegates compare equal when target
        /// and method match.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Language.LanguageChanged -= new Language.LanguageChangedDelegate(Language_LanguageChanged);
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
        private System.Windows.Forms.TabPage tDevices;
        /// <summary>
        /// Details view whose items carry the device type GUID in Tag and an icon from TypeImages.
        /// </summary>
        private System.Windows.Forms.ListView lTypes;
        private System.Windows.Forms.ColumnHeader tName;
        private System.Windows.Forms.ColumnHeader tDefault;
        private System.Windows.Forms.LinkLabel bRemove;
        private System.Windows.Forms.LinkLabel bAdd;
        private System.Windows.Forms.PictureBox pBig;
        private System.Windows.Forms.PictureBox pSmall;
        private System.Windows.Forms.TextBox iName;
        private System.Windows.Forms.LinkLabel bChooseBig;
        private System.Windows.Forms.LinkLabel bChooseSmall;
        private System.Windows.Forms.LinkLabel bRemoveSymbol;
        private System.Windows.Forms.Label lSymbol;
        private System.Windows.Forms.Label lName;
        private System.Windows.Forms.LinkLabel bPassword;
        private System.Windows.Forms.ContextMenu DevicesMenu;
        private System.Windows.Forms.MenuItem DevicesMenu_Remove;
        private System.Windows.Forms.OpenFileDialog ofd;
        private System.Windows.Forms.CheckBox iDefault;
        private System.Windows.Forms.ImageList TypeImages;
        private System.Windows.Forms.CheckBox iValidation;
        private System.ComponentModel.IContainer components = null;
        #endregion

        /// <summary>
        /// Builds the four tabs and their controls. bAdd and bRemove start disabled until
        /// SetOptions enables them, pSIP starts hidden, the context menu's Remove item reuses
        /// bRemove_Click, and iPort is capped at 65535.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.MainMenu = new System.Windows.Forms.MainMenu();
            this.M_Close = new System.Windows.Forms.MenuItem();
            this.Tabs = new System.Windows.Forms.TabControl();
            this.tGeneral = new System.Windows.Forms.TabPage();
            this.iValidation = new System.Windows.Forms.CheckBox();
            this.bPassword = new System.Windows.Forms.LinkLabel();
            this.iLanguage = new System.Windows.Forms.ComboBox();
            this.lLanguage = new System.Windows.Forms.Label();
            this.iAutosave = new System.Windows.Forms.CheckBox();
            this.iAutoopen = new System.Windows.Forms.CheckBox();
            this.tWOL = new System.Windows.Forms.TabPage();
            this.iSecureOn = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.iPort = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.tSMS = new System.Windows.Forms.TabPage();
            this.iDelete = new System.Windows.Forms.CheckBox();
            this.iRespond = new System.Windows.Forms.CheckBox();
            this.iPwd = new System.Windows.Forms.TextBox();
            this.lPwd = new System.Windows.Forms.Label();
            this.iSMS = new System.Windows.Forms.CheckBox();
            this.tDevices = new System.Windows.Forms.TabPage();
            this.iDefault = new System.Windows.Forms.CheckBox();
            this.bChooseBig = new System.Windows.Forms.LinkLabel();
            this.bChooseSmall = new System.Windows.Forms.LinkLabel();
            this.bRemoveSymbol = new System.Windows.Forms.LinkLabel();
            this.lSymbol = new System.Windows.Forms.Label();
            this.lName = new System.Windows.Forms.Label();
            this.bAdd = new System.Windows.Forms.LinkLabel();
            this.pBig = new System.Windows.Forms.PictureBox();
            this.pSmall = new System.Windows.Forms.PictureBox();
            this.iName = new System.Windows.Forms.TextBox();
            this.bRemove = new System.Windows.Forms.LinkLabel();
            this.lTypes = new System.Windows.Forms.ListView();
            this.tName = new System.Windows.Forms.ColumnHeader();
            this.tDefault = new System.Windows.Forms.ColumnHeader();
            this.DevicesMenu = new System.Windows.Forms.ContextMenu();
            this.DevicesMenu_Remove = new System.Windows.Forms.MenuItem();
            this.SIP = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.pSIP = new System.Windows.Forms.Panel();
            this.ofd = new System.Windows.Forms.OpenFileDialog();
            this.TypeImages = new System.Windows.Forms.ImageList();
            this.Tabs.SuspendLayout();
            this.tGeneral.SuspendLayout();
            this.tWOL.SuspendLayout();
            this.tSMS.SuspendLayout();
            this.tDevices.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainMenu
            // 
            this.MainMenu.MenuItems.Add(this.M_Close);
            // 
            // M_Close
            // 
            this.M_Close.Text = "Close";
            this.M_Close.Click += new System.EventHandler(this.M_Close_Click);
            // 
            // Tabs
            // 
            this.Tabs.Controls.Add(this.tGeneral);
            this.Tabs.Controls.Add(this.tWOL);
            this.Tabs.Controls.Add(this.tSMS);
            this.Tabs.Controls.Add(this.tDevices);
            this.Tabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Tabs.Location = new System.Drawing.Point(0, 0);
            this.Tabs.Name = "Tabs";
            this.Tabs.SelectedIndex = 0;
            this.Tabs.Size = new System.Drawing.Size(240, 255);
            this.Tabs.TabIndex = 0;
            // 
            // tGeneral
            // 
            this.tGeneral.AutoScroll = true;
            this.tGeneral.Controls.Add(this.iValidation);
            this.tGeneral.Controls.Add(this.bPassword);
            this.tGeneral.Controls.Add(this.iLanguage);
            this.tGeneral.Controls.Add(this.lLanguage);
            this.tGeneral.Controls.Add(this.iAutosave);
            this.tGeneral.Controls.Add(this.iAutoopen);
            this.tGeneral.Location = new System.Drawing.Point(0, 0);
            this.tGeneral.Name = "tGeneral";
            this.tGeneral.Size = new System.Drawing.Size(240, 232);
            this.tGeneral.Text = "General";
            // 
            // iValidation
            // 
            this.iValidation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.iValidation.Location = new System.Drawing.Point(3, 111);
            this.iValidation.Name = "iValidation";
            this.iValidation.Size = new System.Drawing.Size(234, 20);
            this.iValidation.TabIndex = 7;
            this.iValidation.Text = "Lesser validation";
            this.iValidation.CheckStateChanged += new System.EventHandler(this.iValidation_CheckStateChanged);
            // 
            // bPassword
            // 
            this.bPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.bPassword.Location = new System.Drawing.Point(7, 88);
            this.bPassword.Name = "bPassword";
            this.bPassword.Size = new System.Drawing.Size(226, 20);
            this.bPassword.TabIndex = 5;
            this.bPassword.Text = "Password";
            this.bPassword.Click += new System.EventHandler(this.bPassword_Click);
            // 
            // iLanguage
            // 
            this.iLanguage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.iLanguage.Location = new System.Drawing.Point(74, 7);
            this.iLanguage.Name = "iLanguage";
            this.iLanguage.Size = new System.Drawing.Size(163, 22);
            this.iLanguage.TabIndex = 3;
            this.iLanguage.SelectedIndexChanged += new System.EventHandler(this.iLanguage_SelectedIndexChanged);
            // 
            // lLanguage
            // 
            this.lLanguage.Location = new System.Drawing.Point(3, 9);
            this.lLanguage.Name = "lLanguage";
            this.lLanguage.Size = new System.Drawing.Size(65, 20);
            this.lLanguage.Text = "Language:";
            // 
            // iAutosave
            // 
            this.iAutosave.Location = new System.Drawing.Point(3, 65);
            this.iAutosave.Name = "iAutosave";
            this.iAutosave.Size = new System.Drawing.Size(234, 20);
            this.iAutosave.TabIndex = 1;
            this.iAutosave.Text = "Autosave all changes";
            this.iAutosave.CheckStateChanged += new System.EventHandler(this.iAutosave_CheckStateChanged);
            // 
            // iAutoopen
            // 
            this.iAutoopen.Location = new System.Drawing.Point(3, 35);
            this.iAutoopen.Name = "iAutoopen";
            this.iAutoopen.Size = new System.Drawing.Size(234, 24);
            this.iAutoopen.TabIndex = 0;
            this.iAutoopen.Text = "Open the last opened file at startup";
            this.iAutoopen.CheckStateChanged += new System.EventHandler(this.iAutoopen_CheckStateChanged);
            // 
            // tWOL
            // 
            this.tWOL.AutoScroll = true;
            this.tWOL.Controls.Add(this.iSecureOn);
            this.tWOL.Controls.Add(this.label2);
            this.tWOL.Controls.Add(this.iPort);
            this.tWOL.Controls.Add(this.label1);
            this.tWOL.Location = new System.Drawing.Point(0, 0);
            this.tWOL.Name = "tWOL";
            this.tWOL.Size = new System.Drawing.Size(232, 229);
            this.tWOL.Text = "WOL";
            // 
            // iSecureOn
            // 
            this.iSecureOn.Location = new System.Drawing.Point(80, 31);
            this.iSecureOn.MaxLength = 6;
            this.iSecureOn.Name = "iSecureOn";
            this.iSecureOn.PasswordChar = '*';
            this.iSecureOn.Size = new System.Drawing.Size(100, 21);
            this.iSecureOn.TabIndex = 3;
            this.iSecureOn.TextChanged += new System.EventHandler(this.iSecureOn_TextChanged);
            this.iSecureOn.GotFocus += new System.EventHandler(this.iPwd_GotFocus);
            this.iSecureOn.LostFocus += new System.EventHandler(this.iPwd_LostFocus);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(3, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(71, 20);
            this.label2.Text = "SecureOn:";
            // 
            // iPort
            // 
            this.iPort.Location = new System.Drawing.Point(80, 3);
            this.iPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.iPort.Name = "iPort";
            this.iPort.Size = new System.Drawing.Size(100, 22);
            this.iPort.TabIndex = 1;
            this.iPort.ValueChanged += new System.EventHandler(this.iPort_ValueChanged);
            this.iPort.GotFocus += new System.EventHandler(this.iPwd_GotFocus);
            this.iPort.LostFocus += new System.EventHandler(this.iPwd_LostFocus);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(71, 20);
            this.label1.Text = "Port:";
            // 
            // tSMS
            // 
            this.tSMS.AutoScroll = true;
            this.tSMS.Controls.Add(this.iDelete);
            this.tSMS.Controls.Add(this.iRespond);
            this.tSMS.Controls.Add(this.iPwd);
            this.tSMS.Controls.Add(this.lPwd);
            this.tSMS.Controls.Add(this.iSMS);
            this.tSMS.Location = new System.Drawing.Point(0, 0);
            this.tSMS.Name = "tSMS";
            this.tSMS.Size = new System.Drawing.Size(232, 229);
            this.tSMS.Text = "SMS";
            // 
            // iDelete
            // 
            this.iDelete.Location = new System.Drawing.Point(3, 82);
            this.iDelete.Name = "iDelete";
            this.iDelete.Size = new System.Drawing.Size(234, 20);
            this.iDelete.TabIndex = 5;
            this.iDelete.Text = "Delete messages";
            this.iDelete.CheckStateChanged += new System.EventHandler(this.iDelete_CheckStateChanged);
            // 
            // iRespond
            // 
            this.iRespond.Location = new System.Drawing.Point(3, 56);
            this.iRespond.Name = "iRespond";
            this.iRespond.Size = new System.Drawing.Size(234, 20);
            this.iRespond.TabIndex = 3;
            this.iRespond.Text = "Send response SMS";
            this.iRespond.CheckStateChanged += new System.EventHandler(this.iRespond_CheckStateChanged);
            // 
            // iPwd
            // 
            this.iPwd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.iPwd.Location = new System.Drawing.Point(101, 29);
            this.iPwd.MaxLength = 255;
            this.iPwd.Name = "iPwd";
            this.iPwd.PasswordChar = '*';
            this.iPwd.Size = new System.Drawing.Size(153, 21);
            this.iPwd.TabIndex = 2;
            this.iPwd.TextChanged += new System.EventHandler(this.iPwd_TextChanged);
            this.iPwd.GotFocus += new System.EventHandler(this.iPwd_GotFocus);
            this.iPwd.LostFocus += new System.EventHandler(this.iPwd_LostFocus);
            // 
            // lPwd
            // 
            this.lPwd.Location = new System.Drawing.Point(3, 30);
            this.lPwd.Name = "lPwd";
            this.lPwd.Size = new System.Drawing.Size(92, 20);
            this.lPwd.Text = "Passsord:";
            // 
            // iSMS
            // 
            this.iSMS.Location = new System.Drawing.Point(3, 3);
            this.iSMS.Name = "iSMS";
            this.iSMS.Size = new System.Drawing.Size(234, 20);
            this.iSMS.TabIndex = 0;
            this.iSMS.Text = "Enable SMS handling";
            this.iSMS.CheckStateChanged += new System.EventHandler(this.iSMS_CheckStateChanged);
            // 
            // tDevices
            // 
            this.tDevices.AutoScroll = true;
            this.tDevices.Controls.Add(this.iDefault);
            this.tDevices.Controls.Add(this.bChooseBig);
            this.tDevices.Controls.Add(this.bChooseSmall);
            this.tDevices.Controls.Add(this.bRemoveSymbol);
            this.tDevices.Controls.Add(this.lSymbol);
            this.tDevices.Controls.Add(this.lName);
            this.tDevices.Controls.Add(this.bAdd);
            this.tDevices.Controls.Add(this.pBig);
            this.tDevices.Controls.Add(this.pSmall);
            this.tDevices.Controls.Add(this.iName);
            this.tDevices.Controls.Add(this.bRemove);
            this.tDevices.Controls.Add(this.lTypes);
            this.tDevices.Location = new System.Drawing.Point(0, 0);
            this.tDevices.Name = "tDevices";
            this.tDevices.Size = new System.Drawing.Size(240, 232);
            this.tDevices.Text = "Device types";
            // 
            // iDefault
            // 
            this.iDefault.Location = new System.Drawing.Point(0, 202);
            this.iDefault.Name = "iDefault";
            this.iDefault.Size = new System.Drawing.Size(100, 20);
            this.iDefault.TabIndex = 15;
            this.iDefault.Text = "Default";
            // 
            // bChooseBig
            // 
            this.bChooseBig.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.bChooseBig.Location = new System.Drawing.Point(131, 164);
            this.bChooseBig.Name = "bChooseBig";
            this.bChooseBig.Size = new System.Drawing.Size(106, 20);
            this.bChooseBig.TabIndex = 10;
            this.bChooseBig.Text = "Choose";
            this.bChooseBig.Click += new System.EventHandler(this.bChooseBig_Click);
            // 
            // bChooseSmall
            // 
            this.bChooseSmall.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.bChooseSmall.Location = new System.Drawing.Point(131, 137);
            this.bChooseSmall.Name = "bChooseSmall";
            this.bChooseSmall.Size = new System.Drawing.Size(106, 20);
            this.bChooseSmall.TabIndex = 9;
            this.bChooseSmall.Text = "Choose";
            this.bChooseSmall.Click += new System.EventHandler(this.bChooseSmall_Click);
            // 
            // bRemoveSymbol
            // 
            this.bRemoveSymbol.Location = new System.Drawing.Point(3, 157);
            this.bRemoveSymbol.Name = "bRemoveSymbol";
            this.bRemoveSymbol.Size = new System.Drawing.Size(85, 39);
            this.bRemoveSymbol.TabIndex = 8;
            this.bRemoveSymbol.Text = "Remove symbols";
            this.bRemoveSymbol.Click += new System.EventHandler(this.bRemoveSymbol_Click);
            // 
            // lSymbol
            // 
            this.lSymbol.Location = new System.Drawing.Point(3, 137);
            this.lSymbol.Name = "lSymbol";
            this.lSymbol.Size = new System.Drawing.Size(85, 20);
            this.lSymbol.Text = "Symbol:";
            // 
            // lName
            // 
            this.lName.Location = new System.Drawing.Point(3, 115);
            this.lName.Name = "lName";
            this.lName.Size = new System.Drawing.Size(85, 20);
            this.lName.Text = "Name:";
            // 
            // bAdd
            // 
            this.bAdd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.bAdd.Enabled = false;
            this.bAdd.Location = new System.Drawing.Point(150, 200);
            this.bAdd.Name = "bAdd";
            this.bAdd.Size = new System.Drawing.Size(83, 20);
            this.bAdd.TabIndex = 5;
            this.bAdd.Text = "Add";
            this.bAdd.Click += new System.EventHandler(this.bAdd_Click);
            // 
            // pBig
            // 
            this.pBig.Location = new System.Drawing.Point(94, 164);
            this.pBig.Name = "pBig";
            this.pBig.Size = new System.Drawing.Size(32, 32);
            // 
            // pSmall
            // 
            this.pSmall.Location = new System.Drawing.Point(94, 142);
            this.pSmall.Name = "pSmall";
            this.pSmall.Size = new System.Drawing.Size(16, 16);
            // 
            // iName
            // 
            this.iName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.iName.Location = new System.Drawing.Point(94, 115);
            this.iName.MaxLength = 255;
            this.iName.Name = "iName";
            this.iName.Size = new System.Drawing.Size(143, 21);
            this.iName.TabIndex = 2;
            this.iName.TextChanged += new System.EventHandler(this.iName_TextChanged);
            this.iName.GotFocus += new System.EventHandler(this.iPwd_GotFocus);
            this.iName.LostFocus += new System.EventHandler(this.iPwd_LostFocus);
            // 
            // bRemove
            // 
            this.bRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bRemove.Enabled = false;
            this.bRemove.Location = new System.Drawing.Point(150, 92);
            this.bRemove.Name = "bRemove";
            this.bRemove.Size = new System.Drawing.Size(74, 20);
            this.bRemove.TabIndex = 1;
            this.bRemove.Text = "Remove";
            this.bRemove.Click += new System.EventHandler(this.bRemove_Click);
            // 
            // lTypes
            // 
            this.lTypes.Columns.Add(this.tName);
            this.lTypes.Columns.Add(this.tDefault);
            this.lTypes.ContextMenu = this.DevicesMenu;
            this.lTypes.Dock = System.Windows.Forms.DockStyle.Top;
            this.lTypes.FullRowSelect = true;
            this.lTypes.Location = new System.Drawing.Point(0, 0);
            this.lTypes.Name = "lTypes";
            this.lTypes.Size = new System.Drawing.Size(240, 89);
            this.lTypes.SmallImageList = this.TypeImages;
            this.lTypes.TabIndex = 0;
            this.lTypes.View = System.Windows.Forms.View.Details;
            this.lTypes.SelectedIndexChanged += new System.EventHandler(this.lTypes_SelectedIndexChanged);
            // 
            // tName
            // 
            this.tName.Text = "Name";
            this.tName.Width = 180;
            // 
            // tDefault
            // 
            this.tDefault.Text = "D";
            this.tDefault.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.tDefault.Width = 30;
            // 
            // DevicesMenu
            // 
            this.DevicesMenu.MenuItems.Add(this.DevicesMenu_Remove);
            // 
            // DevicesMenu_Remove
            // 
            this.DevicesMenu_Remove.Text = "Remove";
            this.DevicesMenu_Remove.Click += new System.EventHandler(this.bRemove_Click);
            // 
            // SIP
            // 
            this.SIP.EnabledChanged += new System.EventHandler(this.SIP_EnabledChanged);
            // 
            // pSIP
            // 
            this.pSIP.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pSIP.Location = new System.Drawing.Point(0, 255);
            this.pSIP.Name = "pSIP";
            this.pSIP.Size = new System.Drawing.Size(240, 13);
            this.pSIP.Visible = false;
            // 
            // ofd
            // 
            this.ofd.Filter = "GIF, JPEG, BMP, PNG|*.gif;*.jpg;*.bmp;*.png";
            // 
            // TypeImages
            // 
            this.TypeImages.ImageSize = new System.Drawing.Size(16, 16);
            // 
            // SettingsEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.Tabs);
            this.Controls.Add(this.pSIP);
            this.Menu = this.MainMenu;
            this.MinimizeBox = false;
            this.Name = "SettingsEditor";
            this.Text = "WOLT Settings";
            this.Load += new System.EventHandler(this.SettingsEditor_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.SettingsEditor_Closing);
            this.Tabs.ResumeLayout(false);
            this.tGeneral.ResumeLayout(false);
            this.tWOL.ResumeLayout(false);
            this.tSMS.ResumeLayout(false);
            this.tDevices.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
