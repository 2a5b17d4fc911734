using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace FleetEngineServer
{
    /// <summary>
    /// A task's state as the engine reports it; the layout is the engine's, so the members keep
    /// their order and types.
    /// </summary>
    [DataContract(Namespace = Constants.sNamespace)]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct StatusInfo
    {
        [DataMember]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string Id;
        [DataMember]
        public StatusCode StatusCode;
        [DataMember]
        public double Progress;
        [DataMember]
        public double Cost;
        [DataMember]
        public double BankCost;
        [DataMember]
        public int NumberOfRoutes;
        [DataMember]
        public double TotalDist;
        [DataMember]
        public double TotalTime;
    }

    [DataContract(Namespace = Constants.sNamespace)]
    public class FleetEngineFault
    {
        [DataMember]
        public string Message { get; set; }
    }
}
