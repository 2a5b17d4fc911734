using System;
using System.IO;
using System.ServiceModel;

namespace FleetEngineServer
{
    /// <summary>
    /// The settings file beside the program.
    /// </summary>
    public class Settings
    {
        public int Port = 1024;
        public int MaxNumberOfTasks = 4;
        public int MaxIdleTime = 3600;
        public int AffinityMask = 0;

        public static Settings Load()
        {
            return TeldeRix.Utils.DeserializeFromFile<Settings>(Path.Combine(Path.GetDirectoryName(typeof(Settings).Assembly.Location), "Settings.xml"));
        }
    }

    /// <summary>
    /// Starts and stops the engine and the web service, for the window and the service alike.
    /// </summary>
    static class FleetEngineHost
    {
        private static ServiceHost _Host;

        public static string Address { get; private set; }

        /// <summary>
        /// Opens the engine's log and task manager, runs aLoadNetworks (which returns false when
        /// loading failed) and then opens the service.
        /// </summary>
        public static bool Start(bool aService, Func<bool> aLoadNetworks)
        {
            string aErrorMessage;
            if (!TaskManager.InitLog(aService, FleetEngine.VersionInfo.sWindowsServiceApplicationName, out aErrorMessage))
                throw new Exception("Cannot open the log. " + aErrorMessage);
            Settings aSettings = Settings.Load();
            if (!TaskManager.InitializeTaskManager(aSettings.MaxNumberOfTasks, aSettings.MaxIdleTime, aSettings.AffinityMask, out aErrorMessage))
                throw new Exception("Cannot initialize the task manager. " + aErrorMessage);
            if (!aLoadNetworks())
                return false;
            Address = "http://localhost:" + aSettings.Port + "/IRWFleetEngine";
            BasicHttpBinding aBinding = new BasicHttpBinding { MaxReceivedMessageSize = 10485760 };
            aBinding.ReaderQuotas.MaxStringContentLength = 10000000;
            _Host = new ServiceHost(typeof(RWFleetEngine));
            _Host.AddServiceEndpoint(typeof(IRWFleetEngine), aBinding, Address);
            _Host.Open();
            TaskManager.LogInfo("Service started at " + Address);
            return true;
        }

        public static void Stop()
        {
            if (_Host != null)
            {
                _Host.Close();
                _Host = null;
                TaskManager.LogInfo("Service stopped");
            }
            TaskManager.FinalizeTaskManager();
        }
    }
}
