using System;

namespace FeXml2Gis
{
    /// <summary>
    /// What a point is: a job's pickup or delivery, a standby job, a break or a depot.
    /// </summary>
    public enum DestPointType
    {
        Pickup,
        Delivery,
        StandbyJob,
        Break,
        Depot,
    }

    /// <summary>
    /// Something planned at one or more points: a job, a standby job, a depot or a break.
    /// </summary>
    internal interface IJob
    {
        string Id { get; }
        FleetEngineInputJobsJobDemand[] Demands { get; }
        string[] Competences { get; }
    }

    internal interface IDestPoint
    {
        double X { get; }
        double Y { get; }
        bool IsWithCoordinates { get; }
        JobTimeWindow[] TimeWindows { get; }
        sbyte Direction { get; }
        bool AvoidUTurn { get; }
        string JobTypeStr { get; }
        DestPointType DestPointType { get; }
    }

    /// <summary>
    /// A stop of a planned route.
    /// </summary>
    internal interface IRouteNode
    {
        string Id { get; }
        string TypeStr { get; }
        DateTime StartTime { get; }
        double WaitTime { get; }
        double ServiceTime { get; }
        double OnBoardTime { get; }
        double DriveTime { get; }
        double DriveDist { get; }
        sbyte DirectionIn { get; }
        sbyte DirectionOut { get; }
        FleetEngineOutputResourcePeriodJobsJobLoad[] Loads { get; }
        GISRecordsGISRecord[] GISRecords { get; }
        bool IsWithLocation { get; }
    }
}
