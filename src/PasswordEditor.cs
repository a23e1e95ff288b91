/*
 * Shows a dialog where a password is typed twice. The Save menu item is enabled only while both
 * boxes hold the same non-empty text. The caller reads the outcome from the public Canceled and
 * Remove flags and the public iPwdA box once the form has closed. Every text change runs
 * SetOptions to update the Save item.
 */
using System;
using System.Windows.Forms;

namespace WOL {
    public class PasswordEditor : System.Windows.Forms.Form {
        #region Components
        private System.Windows.Forms.MainMenu MainMenu;
        private System.Windows.Forms.MenuItem M_Save;
        private System.Windows.Forms.MenuItem M_Cancel;
        private Microsoft.WindowsCE.Forms.InputPanel SIP;
        private System.Windows.Forms.TextBox iPwdB;
        private System.Windows.Forms.LinkLabel bRemove;
        private System.Windows.Forms.Label lPwdA;
        private System.Windows.Forms.Label lPwdB;
        public System.Windows.Forms.TextBox iPwdA;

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

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.MainMenu = new System.Windows.Forms.MainMenu();
            this.M_Save = new System.Windows.Forms.MenuItem();
            this.M_Cancel = new System.Windows.Forms.MenuItem();
            this.SIP = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.iPwdA = new System.Windows.Forms.TextBox();
            this.iPwdB = new System.Windows.Forms.TextBox();
            this.bRemove = new System.Windows.Forms.LinkLabel();
            this.lPwdA = new System.Windows.Forms.Label();
            this.lPwdB = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // MainMenu
            // 
            this.MainMenu.MenuItems.Add(this.M_Save);
            this.MainMenu.MenuItems.Add(this.M_Cancel);
            // 
            // M_Save
            // 
            this.M_Save.Enabled = false;
            this.M_Save.Text = "Save";
            this.M_Save.Click += new System.EventHandler(this.M_Save_Click);
            // 
            // M_Cancel
            // 
            this.M_Cancel.Text = "Cancel";
            this.M_Cancel.Click += new System.EventHandler(this.M_Cancel_Click);
            // 
            // SIP
            // 
            this.SIP.Enabled = true;
            // 
            // iPwdA
            // 
            this.iPwdA.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.iPwdA.Location = new System.Drawing.Point(109, 3);
            this.iPwdA.MaxLength = 255;
            this.iPwdA.Name = "iPwdA";
            this.iPwdA.PasswordChar = '*';
            this.iPwdA.Size = new System.Drawing.Size(128, 21);
            this.iPwdA.TabIndex = 0;
            this.iPwdA.TextChanged += new System.EventHandler(this.iPwdA_TextChanged);
            this.iPwdA.GotFocus += new System.EventHandler(this.iPwdA_GotFocus);
            this.iPwdA.LostFocus += new System.EventHandler(this.iPwdA_LostFocus);
            // 
            // iPwdB
            // 
            this.iPwdB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.iPwdB.Location = new System.Drawing.Point(109, 30);
            this.iPwdB.MaxLength = 255;
            this.iPwdB.Name = "iPwdB";
            this.iPwdB.PasswordChar = '*';
            this.iPwdB.Size = new System.Drawing.Size(128, 21);
            this.iPwdB.TabIndex = 1;
            this.iPwdB.TextChanged += new System.EventHandler(this.iPwdB_TextChanged);
            this.iPwdB.GotFocus += new System.EventHandler(this.iPwdA_GotFocus);
            this.iPwdB.LostFocus += new System.EventHandler(this.iPwdA_LostFocus);
            // 
            // bRemove
            // 
            this.bRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.bRemove.Location = new System.Drawing.Point(3, 51);
            this.bRemove.Name = "bRemove";
            this.bRemove.Size = new System.Drawing.Size(234, 20);
            this.bRemove.TabIndex = 2;
            this.bRemove.Text = "Remove password";
            this.bRemove.Click += new System.EventHandler(this.bRemove_Click);
            // 
            // lPwdA
            // 
            this.lPwdA.Location = new System.Drawing.Point(3, 4);
            this.lPwdA.Name = "lPwdA";
            this.lPwdA.Size = new System.Drawing.Size(100, 20);
            this.lPwdA.Text = "Password:";
            // 
            // lPwdB
            // 
            this.lPwdB.Location = new System.Drawing.Point(3, 31);
            this.lPwdB.Name = "lPwdB";
            this.lPwdB.Size = new System.Drawing.Size(100, 20);
            this.lPwdB.Text = "Reenter:";
            // 
            // PasswordEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.lPwdB);
            this.Controls.Add(this.lPwdA);
            this.Controls.Add(this.bRemove);
            this.Controls.Add(this.iPwdB);
            this.Controls.Add(this.iPwdA);
            this.Menu = this.MainMenu;
            this.MinimizeBox = false;
            this.Name = "PasswordEditor";
            this.Text = "Password";
            this.ResumeLayout(false);
        }
        #endregion
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Starts true, so closing the form any way other than Save or Remove reports it as
        /// cancelled.
        /// </summary>
        public bool Canceled = true;
        public bool Remove = false;

        public PasswordEditor() {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            SetLanguage();
            // Runs once after setup so that Save starts disabled while both boxes are still empty.
            SetOptions();
        }

        private void SetLanguage() {
            this.Text = Language.GetString("LPassword");
            lPwdA.Text = Language.GetString("LPassword");
            lPwdB.Text = Language.GetString("LReenterPassword");
            bRemove.Text = Language.GetString("LRemovePassword");
            M_Save.Text = Language.GetString("LSave");
            M_Cancel.Text = Language.GetString("LCancel");
        }

        #region Event Handlers
        private void iPwdA_TextChanged(object sender, System.EventArgs e) {
            SetOptions();
        }

        private void iPwdB_TextChanged(object sender, System.EventArgs e) {
            SetOptions();
        }

        private void bRemove_Click(object sender, System.EventArgs e) {
            // Remove counts as a confirmed choice rather than a cancel, whatever the boxes
            // contain.
            Remove = true;
            Canceled = false;
            this.Close();
        }

        private void SetOptions() {
            // For example, "abc" and "abc" enable Save, while "abc" and "abd", or two empty boxes,
            // disable it; the string comparison is case-sensitive.
            bool can = iPwdA.Text != "" && iPwdB.Text != "" && iPwdA.Text == iPwdB.Text;
            if (can != M_Save.Enabled) {
                M_Save.Enabled = can;
            }
        }
        private void M_Save_Click(object sender, System.EventArgs e) {
            // The typed password stays in the public iPwdA for the caller to read after the form
            // closes.
            Canceled = false;
            this.Close();
        }

        private void M_Cancel_Click(object sender, System.EventArgs e) {
            // Canceled keeps its default value of true.
            this.Close();
        }
        #endregion

        /// <summary>
        /// Both password boxes share these two focus handlers.
        /// </summary>
        private void iPwdA_GotFocus(object sender, EventArgs e) {
        }

        private void iPwdA_LostFocus(object sender, EventArgs e) {
        }
    }
}
