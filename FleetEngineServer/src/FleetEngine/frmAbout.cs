/*
 * About dialog that fills its labels from VersionInfo constants. Clicking the logo or the site
 * label, or the mail label if it is visible, opens the site or a new mail through the shell.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

namespace FleetEngine
{
    public partial class frmAbout : Form
    {
        public frmAbout(string aApplicationName)
        {
            InitializeComponent();

            (pbLogo.Image as System.Drawing.Bitmap).MakeTransparent(System.Drawing.Color.FromArgb(255, 255, 255));

            // The mail label is hidden here, so the user cannot trigger lblMailTo_Click while it
            // stays hidden; its text is still set below.
            lblMailTo.Visible = false;

            this.Text = "About TeldeRix " + aApplicationName;
            lblProductVersion.Text = "TeldeRix " + aApplicationName + " " + VersionInfo.sProductVersion;
            lblCopyrightString.Text = VersionInfo.sCopyrightString;
            lblSiteURL.Text = VersionInfo.sURL;
            lblMailTo.Text = VersionInfo.sMailTo;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void GoToWebsite_Click(object sender, EventArgs e)
        {
            Process aProcess = new Process();
            // The bare site string is handed to Start, so the shell decides which program opens
            // it.
            aProcess.StartInfo.FileName = VersionInfo.sURL;
            aProcess.Start();
            // Only this handle is released; the started browser keeps running.
            aProcess.Dispose();
        }

        private void lblMailTo_Click(object sender, EventArgs e)
        {
            Process aProcess = new Process();
            // The mailto: prefix makes the shell open the default mail program addressed to
            // sMailTo.
            aProcess.StartInfo.FileName = "mailto:" + VersionInfo.sMailTo;
            aProcess.Start();
            aProcess.Dispose();
        }

        /// <summary>
        /// Escape closes the form because the control box is off and no cancel button is set; the
        /// key is still passed to the base handler.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
                Close();
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
