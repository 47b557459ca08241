/*
 * Modal dialog showing the caller's message and returning the typed password.
 */
using System;
using System.Windows.Forms;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// Asks for the radio's login password.
    /// </summary>
    public partial class frmLogin : Form
    {
        public frmLogin(string message)
        {
            InitializeComponent();
            lblMessage.Text = message;
        }

        public string Password
        {
            // Read after OK; the text is masked on screen.
            get { return txtPassword.Text; }
        }
    }
}
