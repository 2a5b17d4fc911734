/*
 * Starts the Windows Forms application with visual styles and GDI+ text rendering off by default,
 * shows any unhandled UI-thread exception's message in an error box, then runs the main form until
 * it closes.
 */
using System;
using System.Windows.Forms;

namespace FleetEngine
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Subscribed before Application.Run so exceptions raised on the message loop reach
            // this handler.
            Application.ThreadException += Application_ThreadException;
            Application.Run(new frmFeXml2Gis());
        }

        static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            MessageBox.Show(e.Exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }


    }
}
