/*
 * Declares the client side of the engine's web service: the operation contract, the data types it
 * exchanges and a ClientBase proxy. Contract names, type names and the namespace must match the
 * server's, or calls and data will not bind. RWFleetEngineClient forwards each call unchanged to
 * its channel, so service faults reach the caller as FaultException, and only OptimizeStart
 * declares the typed FleetEngineFault.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace FleetEngineSOAPClient.FEService
{
    /// <summary>
    /// The FleetEngineServer's IRWFleetEngine contract as its clients see it.
    /// </summary>
    [ServiceContract(Name = "IRWFleetEngine", Namespace = "http://fleetvendor.example/fleetengine/")]
    public interface IRWFleetEngine
    {
        [OperationContract]
        [FaultContract(typeof(FleetEngineFault))]
        string OptimizeStart(string aInputXml);

        [OperationContract]
        bool OptimizeStop(string aTaskId);

        [OperationContract]
        StatusInfo GetStatus(string aTaskId);

        [OperationContract]
        string GetResult(string aTaskID);

        [OperationContract]
        StatusInfo[] GetStatusAll();
    }

    /// <summary>
    /// The server's members, which travel by name, and the two a stopped task may end in.
    /// </summary>
    [DataContract(Name = "StatusCode", Namespace = "http://fleetvendor.example/fleetengine/")]
    public enum StatusCode
    {
        /// <summary>
        /// Each member crosses the wire by its name, so renaming one here or on the server breaks
        /// reading the other side's value.
        /// </summary>
        [EnumMember] NotStarted,
        [EnumMember] LoadingData,
        [EnumMember] CalculatingMatrix,
        [EnumMember] MatrixCalculated,
        [EnumMember] MatrixWasNotCalculated,
        [EnumMember] CalculatingNoResultYet,
        [EnumMember] CalculatingResultFound,
        [EnumMember] CalculationsDoneNoResult,
        [EnumMember] CalculationsDoneResultFound,
        [EnumMember] Stopped,
        [EnumMember] Error,
    }

    /// <summary>
    /// Fields bind to the server's StatusInfo by name and type, so a rename must be made on both
    /// sides.
    /// </summary>
    [DataContract(Name = "StatusInfo", Namespace = "http://fleetvendor.example/fleetengine/")]
    public struct StatusInfo
    {
        [DataMember] public string Id;
        [DataMember] public StatusCode StatusCode;
        [DataMember] public double Progress;
        [DataMember] public double Cost;
        [DataMember] public double BankCost;
        [DataMember] public int NumberOfRoutes;
        [DataMember] public double TotalDist;
        [DataMember] public double TotalTime;
    }

    [DataContract(Name = "FleetEngineFault", Namespace = "http://fleetvendor.example/fleetengine/")]
    public class FleetEngineFault
    {
        [DataMember] public string Message { get; set; }
    }

    public class RWFleetEngineClient : ClientBase<IRWFleetEngine>, IRWFleetEngine
    {
        /// <summary>
        /// Both binding and address are supplied by the caller, so no endpoint is read from
        /// configuration.
        /// </summary>
        public RWFleetEngineClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public string OptimizeStart(string aInputXml)
        {
            return Channel.OptimizeStart(aInputXml);
        }

        public bool OptimizeStop(string aTaskId)
        {
            return Channel.OptimizeStop(aTaskId);
        }

        public StatusInfo GetStatus(string aTaskId)
        {
            return Channel.GetStatus(aTaskId);
        }

        public string GetResult(string aTaskID)
        {
            return Channel.GetResult(aTaskID);
        }

        public StatusInfo[] GetStatusAll()
        {
            return Channel.GetStatusAll();
        }
    }
}
