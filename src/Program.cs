using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace WOL
{
    public static class Program
    {
        #region Public Members

        public static List<string> Args = new List<string>();
        public static GUI GUI = null;
        public static Splash Splash = new Splash();

        #endregion Public Members
        #region Public Methods

        /// <summary>
        ///  This is the main entry point for the application.  It is very
        /// nice to have a separate Program class that does just this.
        /// Making Main simply a static method of the Form class itself
        /// can lead to a number of complications that need not concern us
        /// at this point -- especially when visual inheritance occurs.
        /// </summary>
        public static void Main()
        {
            try
            {
                // Checked first so that on any other platform only the message is shown and the
                // main window is never built.
                if (!WindowsVersion.IsMobileDevice)
                {
                    MessageBox.Show("Run WOLT Mobile from a mobile device.", "Wrong OS", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    return;
                }

                // The Splash close method can be called from anywhere in the program.
                Splash.Show();
                GUI = new GUI();

                // Blocks until the main window closes. The splash stays on screen until
                // CloseSplash is called.
                Application.Run(GUI);
            }
            catch (Exception ex)
            {
                DEV.Debug(ex.ToString(), DEV.DebugLevel.Exceptions);
                MessageBox.Show(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            }
        }

        // Closes the Splash screen.
        public static void CloseSplash()
        {
            // Call at most once, since Splash is null afterwards.
            Splash.Close();
            Splash.Dispose();
            Splash = null;
            // Forces a collection so the disposed splash is reclaimed right away.
            GC.Collect();
        }

        #endregion Public Methods
    }
}
