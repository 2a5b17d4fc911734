/*
 * Declares the WCF service contract through which clients start, stop and poll optimization tasks,
 * along with the status codes and the XML namespace their messages use.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace FleetEngineServer
{
    static class Constants
    {
        public const string sNamespace = "http://fleetvendor.example/fleetengine/";
        public const string sWebServiceName = ("FleetEngine");
    }

    /// <summary>
    /// The values rise with a task's progress: data loading, then matrix calculation, then the
    /// search, ending either with or without a result.
    /// </summary>
    [DataContract(Namespace = Constants.sNamespace)]
    public enum StatusCode
    {
        [EnumMember]
        NotStarted = 0,
        [EnumMember]
        LoadingData = 1,
        [EnumMember]
        CalculatingMatrix = 2,
        [EnumMember]
        MatrixCalculated = 3,
        [EnumMember]
        MatrixWasNotCalculated = 4,
        [EnumMember]
        CalculatingNoResultYet = 5,
        [EnumMember]
        CalculatingResultFound = 6,
        [EnumMember]
        CalculationsDoneNoResult = 7,
        [EnumMember]
        CalculationsDoneResultFound = 8
    }

    [ServiceContract(Namespace = Constants.sNamespace)]
    public interface IRWFleetEngine
    {
        /// <summary>
        /// Only this operation declares FleetEngineFault as a typed fault; none of the others
        /// declares a fault contract.
        /// </summary>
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

}
