/*
 * Runs the server as a Windows service under the configured name and uses FleetEngineHost to start
 * and stop. Loading progress goes to the log, and a failed load throws instead of returning false,
 * so OnStart logs the message and rethrows, which fails the service start.
 */
using System;
using System.ServiceProcess;

namespace FleetEngineServer
{
    /// <summary>
    /// The service mode: the same start and stop as the window, with progress and errors going to
    /// the engine's log.
    /// </summary>
    public class WindowsService : ServiceBase
    {
        public WindowsService()
        {
            ServiceName = FleetEngine.VersionInfo.sWindowsServiceName;
        }

        protected override void OnStart(string[] args)
        {
            try
            {
                FleetEngineHost.Start(true, LoadNetworks);
            }
            catch (Exception ex)
            {
                TaskManager.LogError(ex.Message);
                throw;
            }
        }

        protected override void OnStop()
        {
            FleetEngineHost.Stop();
        }

        private static bool LoadNetworks()
        {
            string aErrorMessage;
            if (TaskManager.LoadNetworks(NetworkLoadProgress, out aErrorMessage))
                return true;
            throw new Exception("Cannot load networks. " + aErrorMessage);
        }

        private static void NetworkLoadProgress(int aNetworkIndex, int aMaxNetworkIndex, int aNetworkProgress)
        {
            // For network 2 of 3 at 40 percent this logs "Network 2 of 3: 40%".
            TaskManager.LogInfo("Network " + aNetworkIndex + " of " + aMaxNetworkIndex + ": " + aNetworkProgress + "%");
        }
    }
}
