/*
 * Chooses one of three paths. When not user-interactive it runs as a Windows service. With an
 * install or uninstall switch it registers or removes the service. Otherwise it shows MainForm.
 * Install errors appear as message boxes that include the inner exception's message, and type-load
 * failures list each loader exception.
 */
using System;
using System.ServiceProcess;
using Microsoft.Win32;
using System.Configuration.Install;
using System.Reflection;
using System.Windows.Forms;

namespace FleetEngineServer
{
    static class Program
    {
        /// <summary>
        /// True only while the service control manager reports the configured service as
        /// StartPending. A missing service or any lookup error gives false.
        /// </summary>
        private static bool IsStartingAsService()
        {
            try
            {
                var sc = new ServiceController(FleetEngine.VersionInfo.sWindowsServiceName);
                return sc.Status == ServiceControllerStatus.StartPending;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static string FullExceptionText(Exception ex)
        {
            // Adds only one level of inner exception: an outer message A with inner B gives A, a
            // colon, a newline, then B. Deeper inner exceptions are dropped.
            return ex.Message + (ex.InnerException == null ? "" : ":" + Environment.NewLine + ex.InnerException.Message);
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            bool aDoNothing = false;
            if (Environment.UserInteractive) // Interactive mode
            {
                // The first argument is matched without regard to case, so "/INSTALL" works; any
                // other argument is ignored and the form opens.
                if (args.Length > 0)
                {
                    try
                    {
                        switch (args[0].ToLower())
                        {
                            case "-install":
                            case "/install":
                                // Set before InstallHelper, so the form stays closed even if
                                // installing throws.
                                aDoNothing = true;
                                // InstallHelper runs the installers in this executable, which
                                // finds WindowsServiceInstaller through its RunInstaller
                                // attribute.
                                ManagedInstallerClass.InstallHelper(new String[] { Assembly.GetExecutingAssembly().Location });
                                break;
                            case "-uninstall":
                            case "/uninstall":
                                aDoNothing = true;
                                // The "/u" switch makes InstallHelper uninstall instead.
                                ManagedInstallerClass.InstallHelper(new String[] { "/u", Assembly.GetExecutingAssembly().Location });
                                break;
                        }
                    }
                    catch (ReflectionTypeLoadException rtle)
                    {
                        string aMessage = "";
                        // A type-load failure keeps its per-type causes in LoaderExceptions, so
                        // each one is reported on its own line.
                        foreach (Exception ex in rtle.LoaderExceptions)
                            aMessage = aMessage + FullExceptionText(ex) + Environment.NewLine;
                        MessageBox.Show(aMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(FullExceptionText(ex), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                if (!aDoNothing)
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    // Blocks until the main form closes.
                    Application.Run(new MainForm());
                    return;
                }
            }
            else
            {
                // Windows service mode
                ServiceBase.Run(new WindowsService());
            }
        }
    }
}
