/*
 * Maps the input plan XML onto classes that XmlSerializer fills in: a root with parameters,
 * depots, resources with their periods and breaks, and a mixed list of jobs and standby jobs. A
 * job reaches its places through a pickup and a delivery. Depots and standby jobs are places
 * themselves, through the shared FleetEngineInputDestPoint base. Optional value elements have
 * XmlIgnore'd Specified flags that the serializer sets, so a missing value can be told apart from
 * a zero.
 */
using System;
using System.Xml.Serialization;

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
public partial class FleetEngineInput
{
    public FleetEngineInputParameters Parameters { get; set; }

    /// <summary>
    /// Read from a Depots wrapper element with Depot children; an absent wrapper leaves the array
    /// null.
    /// </summary>
    [System.Xml.Serialization.XmlArrayItemAttribute("Depot", IsNullable = false)]
    public FleetEngineInputDepot[] Depots { get; set; }

    [System.Xml.Serialization.XmlArrayItemAttribute("Resource", IsNullable = false)]
    public FleetEngineInputResource[] Resources { get; set; }

    public FleetEngineInputJobs Jobs { get; set; }
}

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class FleetEngineInputParameters
{
    /// <summary>
    /// A byte, so values outside 0 to 255 make the deserialization fail.
    /// </summary>
    public byte NumCapacities { get; set; }

    public double MaxCalculationTime { get; set; }
}

/// <summary>
/// A place a job or depot is served at; X and Y are optional.
/// </summary>
[System.SerializableAttribute()]
public partial class FleetEngineInputDestPoint
{
    public double X { get; set; }

    /// <summary>
    /// Set by XmlSerializer when an X element is read. IsWithCoordinates needs both flags, so a
    /// point with only Y, or with neither, has no coordinates even though X and Y hold 0.
    /// </summary>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool XSpecified { get; set; }

    public double Y { get; set; }

    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool YSpecified { get; set; }

    [System.Xml.Serialization.XmlArrayItemAttribute("TimeWindow", IsNullable = false)]
    public JobTimeWindow[] TimeWindows { get; set; }

    /// <summary>
    /// Read directly by IDestPoint users. When it is absent it stays 0, the same value a
    /// DynamicNode reports.
    /// </summary>
    public sbyte Direction { get; set; }

    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool DirectionSpecified { get; set; }

    public bool AvoidUTurn { get; set; }

    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool AvoidUTurnSpecified { get; set; }
}

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class FleetEngineInputDepot : FleetEngineInputDestPoint
{
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string Id { get; set; }
}

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class FleetEngineInputResource
{
    [System.Xml.Serialization.XmlArrayItemAttribute("ResourcePeriod", IsNullable = false)]
    public FleetEngineInputResourceResourcePeriod[] ResourcePeriods { get; set; }
}

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class FleetEngineInputResourceResourcePeriod
{
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string Id { get; set; }

    /// <summary>
    /// Breaks carry no Id, so a break is identified only by its position in this array.
    /// </summary>
    [System.Xml.Serialization.XmlArrayItemAttribute("Break", IsNullable = false)]
    public FleetEngineInputResourceResourcePeriodBreak[] Breaks { get; set; }
}

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class FleetEngineInputResourceResourcePeriodBreak
{
    /// <summary>
    /// DynamicNode returns these windows for a break when no standby job is attached.
    /// </summary>
    [System.Xml.Serialization.XmlArrayItemAttribute("TimeWindow", IsNullable = false)]
    public JobTimeWindow[] TimeWindows { get; set; }
}

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class FleetEngineInputJobs
{
    /// <summary>
    /// Job and StandbyJob elements sit directly under Jobs, in document order. Each one becomes the
    /// matching class, so readers must type-test every item.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("Job", typeof(FleetEngineInputJobsJob))]
    [System.Xml.Serialization.XmlElementAttribute("StandbyJob", typeof(FleetEngineInputJobsStandbyJob))]
    public object[] Items { get; set; }
}

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class FleetEngineInputJobsJob
{
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string Id { get; set; }

    [System.Xml.Serialization.XmlArrayItemAttribute("Demand", IsNullable = false)]
    public FleetEngineInputJobsJobDemand[] Demands { get; set; }

    [System.Xml.Serialization.XmlArrayItemAttribute("Competence", IsNullable = false)]
    public string[] Competences { get; set; }

    /// <summary>
    /// Either point may be absent, and then it stays null; the job itself is not a place, only
    /// these two are.
    /// </summary>
    public FleetEngineInputJobsJobPickup Pickup { get; set; }

    public FleetEngineInputJobsJobDelivery Delivery { get; set; }
}

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class FleetEngineInputJobsJobPickup : FleetEngineInputDestPoint
{
}

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class FleetEngineInputJobsJobDelivery : FleetEngineInputDestPoint
{
}

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class FleetEngineInputJobsJobDemand
{
    /// <summary>
    /// Parsed as sbyte, so text outside -128 to 127 fails the whole read.
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public sbyte Ind { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public double Value { get; set; }
}

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class FleetEngineInputJobsStandbyJob : FleetEngineInputDestPoint
{
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string Id { get; set; }

    /// <summary>
    /// Same shape as a job's demands and competences, which lets DynamicNode forward them
    /// unchanged.
    /// </summary>
    [System.Xml.Serialization.XmlArrayItemAttribute("Demand", IsNullable = false)]
    public FleetEngineInputJobsJobDemand[] Demands { get; set; }

    [System.Xml.Serialization.XmlArrayItemAttribute("Competence", IsNullable = false)]
    public string[] Competences { get; set; }
}
