using FeXml2Gis;

// The plan's XML classes as the layers see them.

public partial class FleetEngineInputDestPoint
{
    public bool IsWithCoordinates
    {
        get { return XSpecified && YSpecified; }
    }
}

public partial class FleetEngineInputDepot : IJob, IDestPoint
{
    public FleetEngineInputJobsJobDemand[] Demands
    {
        get { return null; }
    }

    public string[] Competences
    {
        get { return null; }
    }

    public string JobTypeStr
    {
        get { return "Depot"; }
    }

    public DestPointType DestPointType
    {
        get { return DestPointType.Depot; }
    }
}

public partial class FleetEngineInputJobsJob : IJob
{
}

public partial class FleetEngineInputJobsJobPickup : IDestPoint
{
    public string JobTypeStr
    {
        get { return "Pickup"; }
    }

    public DestPointType DestPointType
    {
        get { return DestPointType.Pickup; }
    }
}

public partial class FleetEngineInputJobsJobDelivery : IDestPoint
{
    public string JobTypeStr
    {
        get { return "Delivery"; }
    }

    public DestPointType DestPointType
    {
        get { return DestPointType.Delivery; }
    }
}

public partial class FleetEngineInputJobsStandbyJob : IJob, IDestPoint
{
    public string JobTypeStr
    {
        get { return "Standby"; }
    }

    public DestPointType DestPointType
    {
        get { return DestPointType.StandbyJob; }
    }
}

public partial class FleetEngineOutputRouteNode : IRouteNode
{
    public abstract string TypeStr { get; }

    public abstract bool IsWithLocation { get; }
}

public partial class FleetEngineOutputResourcePeriodStartDepot
{
    public override string TypeStr
    {
        get { return "Depot"; }
    }

    public override bool IsWithLocation
    {
        get { return true; }
    }
}

/// <summary>
/// A standby job waits where the route happens to be, so it has no location of its own.
/// </summary>
public partial class FleetEngineOutputResourcePeriodJobsJob
{
    public override string TypeStr
    {
        get { return JobType == FleetEngineOutputResourcePeriodJobsJobJobType.StandbyJob ? "Standby" : JobType.ToString(); }
    }

    public override bool IsWithLocation
    {
        get { return JobType != FleetEngineOutputResourcePeriodJobsJobJobType.StandbyJob; }
    }
}

/// <summary>
/// A break is taken where the route happens to be, so it has no location of its own.
/// </summary>
public partial class FleetEngineOutputResourcePeriodJobsBreak
{
    public override string TypeStr
    {
        get { return "Break"; }
    }

    public override bool IsWithLocation
    {
        get { return false; }
    }
}
