/*
 * Asks for a password in a Windows CE form: Ok stays disabled while the masked box is empty, the
 * soft input panel shows only while the box has focus, and Ok clears Canceled before closing so
 * the caller can check it and then read iPwd.Text.
 */
using System;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using System.Text;

namespace WOL
{
    /// <summary>
    /// allows to input a password.
    /// 
    /// </summary>
    public partial class PasswordDialog : Form
    {
        /// <summary>
        /// Starts true so that closing by Cancel, or any way other than Ok, reads as canceled.
        /// </summary>
        public bool Canceled = true;

        public PasswordDialog(string info)
            : base()
        {
            InitializeComponent();
            SetLanguage();
            // Runs after SetLanguage, so a non-null info replaces the localized title.
            if (info != null) this.Text = info;

            Cursor.Current = Cursors.Default;
        
        }

        private void SetLanguage()
        {
            this.Text = Language.GetString("LPassword");
            this.lPwd.Text = Language.GetString("LPassword");
            this.M_Ok.Text = Language.GetString("LOK");
            this.M_Cancel.Text = Language.GetString("LCancel");
        }

        /// <summary>
        /// Keeps Ok disabled while the text is empty, so Ok can only be chosen with a non-empty
        /// password.
        /// </summary>
        private void iPwd_TextChanged(object sender, EventArgs e)
        {
            if (this.iPwd.Text == "")
                this.M_Ok.Enabled = false;
            else
                this.M_Ok.Enabled = true;

        }

        private void M_Ok_Click(object sender, EventArgs e)
        {
            this.Canceled = false;
            this.Close();
        }

        private void M_Cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void iPwd_GotFocus(object sender, EventArgs e)
        {
            SIP.Enabled = true;
        }

        private void iPwd_LostFocus(object sender, EventArgs e)
        {
            SIP.Enabled = false;
        }

    }

}
