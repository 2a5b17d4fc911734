/*
 * Publishes TaskManager's task calls as a web service, with a new instance per call and calls
 * allowed to run concurrently. Each operation forwards to TaskManager, and any exception is logged
 * and turned into a fault whose reason is the exception's message.
 */
using System;
using System.ServiceModel;

namespace FleetEngineServer
{
    /// <summary>
    /// The web service over TaskManager. An engine error becomes a fault that carries its text.
    /// </summary>
    [ServiceBehavior(Name = Constants.sWebServiceName, Namespace = Constants.sNamespace,
        InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class RWFleetEngine : IRWFleetEngine
    {
        public string OptimizeStart(string aInputXml)
        {
            try
            {
                return TaskManager.StartTask(aInputXml);
            }
            catch (Exception ex)
            {
                TaskManager.LogError(ex.Message);
                // Only OptimizeStart sends the typed FleetEngineFault, which matches the
                // FaultContract that clients declare on it; the other operations raise a plain
                // FaultException with the same text.
                throw new FaultException<FleetEngineFault>(new FleetEngineFault { Message = ex.Message }, ex.Message);
            }
        }

        public bool OptimizeStop(string aTaskId)
        {
            return Call(() => TaskManager.StopTask(aTaskId));
        }

        public StatusInfo GetStatus(string aTaskId)
        {
            return Call(() => TaskManager.GetStatus(aTaskId));
        }

        public string GetResult(string aTaskID)
        {
            return Call(() => TaskManager.GetResult(aTaskID));
        }

        public StatusInfo[] GetStatusAll()
        {
            return Call(TaskManager.GetStatusAll);
        }

        /// <summary>
        /// Runs aCall; on any exception it logs the message and rethrows it as a FaultException so
        /// the client receives the text rather than a generic service error.
        /// </summary>
        private static T Call<T>(Func<T> aCall)
        {
            try
            {
                return aCall();
            }
            catch (Exception ex)
            {
                TaskManager.LogError(ex.Message);
                throw new FaultException(ex.Message);
            }
        }
    }
}
