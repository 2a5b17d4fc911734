/*
 * Installer that ManagedInstallerClass finds through RunInstaller(true). It registers this
 * executable as an automatically starting service under LocalSystem, using the name, display name
 * and description from VersionInfo.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;


namespace FleetEngineServer
{
    [RunInstaller(true)]
    public class WindowsServiceInstaller : Installer
    {
        public WindowsServiceInstaller()
        {
            var processInstaller = new ServiceProcessInstaller();
            var serviceInstaller = new ServiceInstaller();

            processInstaller.Account = ServiceAccount.LocalSystem;
            // The LocalSystem account needs no credentials, so both are cleared.
            processInstaller.Username = null;
            processInstaller.Password = null;

            serviceInstaller.DisplayName = FleetEngine.VersionInfo.sWindowsServiceDisplayName;
            serviceInstaller.Description = FleetEngine.VersionInfo.sWindowsServiceDescription;
            serviceInstaller.StartType = ServiceStartMode.Automatic;

            // This must match the name that Program.IsStartingAsService queries, and it does
            // because both read sWindowsServiceName.
            serviceInstaller.ServiceName = FleetEngine.VersionInfo.sWindowsServiceName;

            this.Installers.Add(processInstaller);
            this.Installers.Add(serviceInstaller);
        }
    }
}
