namespace WOL
{
    partial class SMS
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lStatus = new System.Windows.Forms.Label();
            this.HandlerTimer = new System.Windows.Forms.Timer();
            this.bClose = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // lStatus
            // 
            this.lStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lStatus.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.lStatus.Location = new System.Drawing.Point(0, 0);
            this.lStatus.Name = "lStatus";
            this.lStatus.Size = new System.Drawing.Size(240, 294);
            this.lStatus.Text = "Received SMS...";
            this.lStatus.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // HandlerTimer
            // 
            this.HandlerTimer.Tick += new System.EventHandler(this.HandlerTimer_Tick);
            // 
            // bClose
            // 
            this.bClose.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.bClose.Enabled = false;
            this.bClose.Location = new System.Drawing.Point(3, 274);
            this.bClose.Name = "bClose";
            this.bClose.Size = new System.Drawing.Size(234, 20);
            this.bClose.TabIndex = 1;
            this.bClose.Text = "Close";
            this.bClose.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.bClose.Visible = false;
            this.bClose.Click += new System.EventHandler(this.bClose_Click);
            // 
            // SMS
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.ControlBox = false;
            this.Controls.Add(this.bClose);
            this.Controls.Add(this.lStatus);
            this.MinimizeBox = false;
            this.Name = "SMS";
            this.Text = "WOLT SMS Handler";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.SMS_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.SMS_Closing);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label lStatus;
        private System.Windows.Forms.Timer HandlerTimer;
        private System.Windows.Forms.LinkLabel bClose;
    }
}
