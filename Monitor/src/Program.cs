using System;
using System.Windows.Forms;

namespace Monitor
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Under Mono a WCF call made on a thread that has the Windows Forms synchronization
            // context now and then never completes. The window needs none: it marshals with Invoke.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmMonitor());
        }
    }
}
