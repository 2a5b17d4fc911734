/*
 * Progress window that runs TaskManager.LoadNetworks on a background thread. Each progress
 * callback and the final close go through Invoke onto the UI thread. If the form closes any way
 * other than through a successful load, the whole application exits. The _ExitApplication flag is
 * the only signal between the success path and the closing handler.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace FleetEngineServer
{
    public partial class NetworkLoadingProgressForm : Form
    {
        private Thread _Thread;
        /// <summary>
        /// Starts true, so closing by the user or after an error exits the application; only
        /// CloseForm sets it to false.
        /// </summary>
        private bool _ExitApplication = true;

        public NetworkLoadingProgressForm()
        {
            InitializeComponent();
        }

        private void Error(string aMessage)
        {
            this.Invoke((MethodInvoker)delegate
            {
                MessageBox.Show("Cannot load networks. " + aMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
                return;
            });
        }

        private void NetworkLoadingProgressForm_Activated(object sender, EventArgs e)
        {
            // Activated fires every time the window gains focus, so this guard starts the loader
            // only once.
            if (_Thread != null)
                return;
            _Thread = new Thread(() =>
                {
                    // The abort raised from FormClosing reaches this thread as
                    // ThreadAbortException and is ignored; any other exception goes to Error.
                    try
                    {
                        string aErrorMessage;
                        if (!TaskManager.LoadNetworks(NetworkLoadProgress, out aErrorMessage))
                        {
                            Error(aErrorMessage);
                        }
                        CloseForm();
                    }
                    catch (ThreadAbortException)
                    {
                    }
                    catch (Exception ex)
                    {
                        Error(ex.Message);
                    }
                    return;
                });
            _Thread.Start();
        }

        private void CloseForm()
        {
            this.Invoke((MethodInvoker)delegate
            {
                _ExitApplication = false;
                this.Close();
                return;
            });
        }

        /// <summary>
        /// aNetworkProgress goes straight into Progress.Value, which keeps its default range of 0
        /// to 100, so values outside it make the setter throw. The label reads, for example,
        /// "Network 2 of 5".
        /// </summary>
        private void NetworkLoadProgress(int aNetworkIndex, int aMaxNetworkIndex, int aNetworkProgress)
        {
            this.Invoke((MethodInvoker)delegate
            {
                lblNetwork.Text = "Network " + aNetworkIndex + " of " + aMaxNetworkIndex;
                Progress.Value = aNetworkProgress;
                return;
            });
        }

        private void NetworkLoadingProgressForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // True here means the load did not finish, so the loader thread is aborted and the
            // application exits. After CloseForm the flag is false and closing does nothing extra.
            if (_ExitApplication)
            {
                _Thread.Abort();
                Application.Exit();
            }
        }
    }
}
