using System;
using System.Windows.Forms;
using FleetEngine;

namespace FleetEngineServer
{
    /// <summary>
    /// The desktop mode: loads the networks, runs the web service while it is open and shows its
    /// address and how often the engine was called.
    /// </summary>
    public partial class MainForm : Form
    {
        private bool _Closing;

        public MainForm()
        {
            InitializeComponent();
        }

        private void MainForm_Shown(object sender, EventArgs e)
        {
            // A failed network load closes every window, this one included, before ShowDialog
            // returns.
            bool aStarted = FleetEngineHost.Start(false, () =>
            {
                using (NetworkLoadingProgressForm aProgressForm = new NetworkLoadingProgressForm())
                    aProgressForm.ShowDialog(this);
                return !_Closing;
            });
            if (aStarted)
            {
                lblAddress.Text = FleetEngineHost.Address;
                timer1.Start();
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            lblAccessCount.Text = TaskManager.AccessCount.ToString();
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            _Closing = true;
            timer1.Stop();
            FleetEngineHost.Stop();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (frmAbout about = new frmAbout("FleetEngine Server"))
                about.ShowDialog(this);
        }

        private void checkForUpdatesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            VersionInfo.UIVersionCheck();
        }
    }
}
