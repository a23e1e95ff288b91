namespace WOL
{
    partial class PasswordDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.MainMenu = new System.Windows.Forms.MainMenu();
            this.M_Ok = new System.Windows.Forms.MenuItem();
            this.M_Cancel = new System.Windows.Forms.MenuItem();
            this.iPwd = new System.Windows.Forms.TextBox();
            this.lPwd = new System.Windows.Forms.Label();
            this.SIP = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.SuspendLayout();
            // 
            // MainMenu
            // 
            this.MainMenu.MenuItems.Add(this.M_Ok);
            this.MainMenu.MenuItems.Add(this.M_Cancel);
            // 
            // M_Ok
            // 
            this.M_Ok.Enabled = false;
            this.M_Ok.Text = "Ok";
            this.M_Ok.Click += new System.EventHandler(this.M_Ok_Click);
            // 
            // M_Cancel
            // 
            this.M_Cancel.Text = "Cancel";
            this.M_Cancel.Click += new System.EventHandler(this.M_Cancel_Click);
            // 
            // iPwd
            // 
            this.iPwd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.iPwd.Location = new System.Drawing.Point(109, 3);
            this.iPwd.MaxLength = 255;
            this.iPwd.Name = "iPwd";
            this.iPwd.PasswordChar = '*';
            this.iPwd.Size = new System.Drawing.Size(128, 21);
            this.iPwd.TabIndex = 0;
            this.iPwd.TextChanged += new System.EventHandler(this.iPwd_TextChanged);
            this.iPwd.GotFocus += new System.EventHandler(this.iPwd_GotFocus);
            this.iPwd.LostFocus += new System.EventHandler(this.iPwd_LostFocus);
            // 
            // lPwd
            // 
            this.lPwd.Location = new System.Drawing.Point(3, 4);
            this.lPwd.Name = "lPwd";
            this.lPwd.Size = new System.Drawing.Size(100, 20);
            this.lPwd.Text = "Password:";
            // 
            // PasswordDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.lPwd);
            this.Controls.Add(this.iPwd);
            this.Menu = this.MainMenu;
            this.MinimizeBox = false;
            this.Name = "PasswordDialog";
            this.Text = "Password";
            this.ResumeLayout(false);
        }

        #endregion

        #region designer vars

        private System.Windows.Forms.MainMenu MainMenu;
        private System.Windows.Forms.MenuItem M_Ok;
        private System.Windows.Forms.MenuItem M_Cancel;

        private System.Windows.Forms.Label lPwd;
        private Microsoft.WindowsCE.Forms.InputPanel SIP;

        #endregion
        public System.Windows.Forms.TextBox iPwd; 
    }
}
