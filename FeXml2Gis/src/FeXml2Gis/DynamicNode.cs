using System;

namespace FeXml2Gis
{
    /// <summary>
    /// A standby job or break on a route, which has no location of its own: it is placed where its
    /// leg starts, and takes its time windows and type from the standby job or break it stands
    /// for.
    /// </summary>
    internal class DynamicNode : IJob, IDestPoint
    {
        public DynamicNode(IRouteNode aRouteNode, string aId, double aX, double aY, sbyte aBreakIndex, string aResourcePeriodId)
        {
            Id = aId;
            X = aX;
            Y = aY;
            BreakIndex = aBreakIndex;
            ResourcePeriodId = aResourcePeriodId;
        }

        public string Id { get; private set; }
        public double X { get; private set; }
        public double Y { get; private set; }
        /// <summary>
        /// The break's index in its resource period, or -1 for a standby job.
        /// </summary>
        public sbyte BreakIndex { get; private set; }
        public string ResourcePeriodId { get; private set; }
        public FleetEngineInputJobsStandbyJob StandbyNode { get; set; }
        public FleetEngineInputResourceResourcePeriodBreak BreakNode { get; set; }

        public bool IsWithCoordinates
        {
            get { return true; }
        }

        public DestPointType DestPointType
        {
            get { return BreakIndex >= 0 ? DestPointType.Break : DestPointType.StandbyJob; }
        }

        public string JobTypeStr
        {
            get { return BreakIndex >= 0 ? "Break" : "Standby"; }
        }

        public JobTimeWindow[] TimeWindows
        {
            get { return StandbyNode != null ? StandbyNode.TimeWindows : BreakNode != null ? BreakNode.TimeWindows : null; }
        }

        public FleetEngineInputJobsJobDemand[] Demands
        {
            get { return StandbyNode != null ? StandbyNode.Demands : null; }
        }

        public string[] Competences
        {
            get { return StandbyNode != null ? StandbyNode.Competences : null; }
        }

        public sbyte Direction
        {
            get { return 0; }
        }

        public bool AvoidUTurn
        {
            get { return false; }
        }
    }
}
