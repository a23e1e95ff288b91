/*
 * Shows a maximized, topmost, borderless splash screen with a centred logo. The screen refuses to
 * close until the public CloseWin flag is set. A timer polls until CloseWin is true and at least
 * five seconds have passed since Load, then calls Program.CloseSplash. The Closing handler hides
 * the form and leaves mobile full-screen mode.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WOL {
    public class Splash : System.Windows.Forms.Form {
#region Components
        private System.Windows.Forms.PictureBox SplashLogo;
        private System.Windows.Forms.Timer CloseTimer;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Splash));
            this.SplashLogo = new System.Windows.Forms.PictureBox();
            this.CloseTimer = new System.Windows.Forms.Timer();
            this.SuspendLayout();
            // 
            // SplashLogo
            // 
            this.SplashLogo.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(192)));
            this.SplashLogo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SplashLogo.Image = ((System.Drawing.Image)(resources.GetObject("SplashLogo.Image")));
            this.SplashLogo.Location = new System.Drawing.Point(0, 0);
            this.SplashLogo.Name = "SplashLogo";
            this.SplashLogo.Size = new System.Drawing.Size(240, 320);
            this.SplashLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            // 
            // CloseTimer
            // 
            this.CloseTimer.Enabled = true;
            this.CloseTimer.Tick += new System.EventHandler(this.CloseTimer_Tick);
            // 
            // Splash
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.SplashLogo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Location = new System.Drawing.Point(0, 0);
            this.MinimizeBox = false;
            this.Name = "Splash";
            this.Text = "WOLT Mobile";
            this.TopMost = true;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.Splash_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.Splash_Closing);
            this.ResumeLayout(false);
        }
#endregion
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Gates both the timer's close request and the Closing handler; it is set from outside
        /// this class.
        /// </summary>
        public bool CloseWin = false;
        /// <summary>
        /// Stays at MinValue until Load runs, so a tick before Load would see a very large elapsed
        /// time.
        /// </summary>
        private DateTime startTime = DateTime.MinValue;

        public Splash() {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        #region Event handlers
        private void Splash_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            // Any close request made before CloseWin is true is cancelled.
            e.Cancel = !CloseWin;
            if (!e.Cancel) {
                this.Hide();
                Application.DoEvents();
                WindowTools.UnMakeMobileFullScreen(this);
                Application.DoEvents();
            }
        }

        private void CloseTimer_Tick(object sender, System.EventArgs e) {
            // The timer is turned off during the check and turned back on only if the splash
            // stays, so no further ticks follow the CloseSplash call.
            CloseTimer.Enabled = false;
            // For example, with CloseWin true, a tick 3 seconds after Load re-arms the timer, and
            // the first tick at 5 seconds or later closes the splash.
            if (CloseWin && (DateTime.Now - startTime).TotalSeconds >= 5) {
                Program.CloseSplash();
            } else CloseTimer.Enabled = true;
        }

        private void Splash_Load(object sender, System.EventArgs e) {
            this.Show();
            this.Activate();
            Application.DoEvents();
            WindowTools.MakeMobileFullScreen(this);
            Application.DoEvents();
            // Set after the switch to full screen, so the five-second minimum counts from this
            // point.
            startTime = DateTime.Now;
        }
        #endregion
    }
}
