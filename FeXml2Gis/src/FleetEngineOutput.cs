/*
 * Maps the output plan XML: each resource period has a start depot, a sequence of jobs and breaks,
 * and a stop depot. The root also holds the unassigned job ids and the coordinate information of
 * the result. Every stop derives from FleetEngineOutputRouteNode, so layers handle depots, jobs
 * and breaks alike through IRouteNode. They ask each kind only for its type text and whether it
 * has a location.
 */
using System;
using System.Xml.Serialization;

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
public partial class FleetEngineOutput
{
    public FleetEngineOutputResult Result { get; set; }

    [System.Xml.Serialization.XmlArrayItemAttribute("ResourcePeriod", IsNullable = false)]
    public FleetEngineOutputResourcePeriod[] ResourcePeriods { get; set; }

    /// <summary>
    /// Only job ids are listed; an absent wrapper leaves the array null rather than empty.
    /// </summary>
    [System.Xml.Serialization.XmlArrayItemAttribute("Job", IsNullable = false)]
    public FleetEngineOutputUnassignedJob[] UnassignedJobs { get; set; }
}

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class FleetEngineOutputResult
{
    public FleetEngineOutputResultCoordinateInformation CoordinateInformation { get; set; }
}

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class FleetEngineOutputResultCoordinateInformation
{
    public string CoordSys { get; set; }

    /// <summary>
    /// Has no Specified flag, so a missing EPSG element reads as 0.
    /// </summary>
    public int EPSG { get; set; }

    public string PRJ { get; set; }
}

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class FleetEngineOutputUnassignedJob
{
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string Id { get; set; }
}

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class FleetEngineOutputResourcePeriod
{
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string Id { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string ResourceId { get; set; }

    public FleetEngineOutputResourcePeriodStartDepot StartDepot { get; set; }

    public FleetEngineOutputResourcePeriodJobs Jobs { get; set; }

    /// <summary>
    /// Uses the start depot class, so the stop depot also reports type Depot and a location.
    /// </summary>
    public FleetEngineOutputResourcePeriodStartDepot StopDepot { get; set; }
}

/// <summary>
/// What every stop of a route carries: its times, distances, loads and the geometry of the leg
/// that starts there.
/// </summary>
[System.SerializableAttribute()]
public abstract partial class FleetEngineOutputRouteNode
{
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string Id { get; set; }

    /// <summary>
    /// Parsed as an XML dateTime; text that does not parse makes the whole read fail.
    /// </summary>
    public System.DateTime StartTime { get; set; }

    public double WaitTime { get; set; }

    public double ServiceTime { get; set; }

    /// <summary>
    /// Unlike the other times it has a Specified flag, so a missing on-board time can be told apart
    /// from 0.
    /// </summary>
    public double OnBoardTime { get; set; }

    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool OnBoardTimeSpecified { get; set; }

    public double DriveTime { get; set; }

    public double DriveDist { get; set; }

    public sbyte DirectionIn { get; set; }

    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool DirectionInSpecified { get; set; }

    /// <summary>
    /// Has no Specified flag, unlike DirectionIn, so an absent value reads as 0.
    /// </summary>
    public sbyte DirectionOut { get; set; }

    [System.Xml.Serialization.XmlArrayItemAttribute("Load", IsNullable = false)]
    public FleetEngineOutputResourcePeriodJobsJobLoad[] Loads { get; set; }

    /// <summary>
    /// Geometry records in file order; a node with no records leaves the array null.
    /// </summary>
    [System.Xml.Serialization.XmlArrayItemAttribute("GISRecord", IsNullable = false)]
    public GISRecordsGISRecord[] GISRecords { get; set; }
}

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class FleetEngineOutputResourcePeriodStartDepot : FleetEngineOutputRouteNode
{
}

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class FleetEngineOutputResourcePeriodJobs
{
    /// <summary>
    /// Job and Break elements share one array and keep their order from the document, so each item
    /// must be type-tested.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("Job", typeof(FleetEngineOutputResourcePeriodJobsJob))]
    [System.Xml.Serialization.XmlElementAttribute("Break", typeof(FleetEngineOutputResourcePeriodJobsBreak))]
    public object[] Items { get; set; }
}

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class FleetEngineOutputResourcePeriodJobsJob : FleetEngineOutputRouteNode
{
    /// <summary>
    /// Drives TypeStr and IsWithLocation: StandbyJob gives "Standby" and no location, while Pickup
    /// and Delivery give their own names and a location.
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public FleetEngineOutputResourcePeriodJobsJobJobType JobType { get; set; }
}

/// <summary>
/// Attribute text must match a member name exactly, such as StandbyJob; any other text fails the
/// read. Renaming a member changes both the text accepted and the TypeStr written for pickups and
/// deliveries.
/// </summary>
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public enum FleetEngineOutputResourcePeriodJobsJobJobType
{
    Pickup,
    Delivery,
    StandbyJob,
}

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class FleetEngineOutputResourcePeriodJobsBreak : FleetEngineOutputRouteNode
{
    /// <summary>
    /// Taken from an attribute as sbyte, which limits it to -128 to 127.
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public sbyte Ind { get; set; }
}

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class FleetEngineOutputResourcePeriodJobsJobLoad
{
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public sbyte Ind { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public double Value { get; set; }
}

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class GISRecordsGISRecord
{
    public GISRecordsGISRecordDirections Directions { get; set; }

    /// <summary>
    /// Node children in document order; each one gives one X and Y pair of the record's line.
    /// </summary>
    [System.Xml.Serialization.XmlArrayItemAttribute("Node", IsNullable = false)]
    public GISRecordsGISRecordNode[] Coordinates { get; set; }
}

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class GISRecordsGISRecordDirections
{
    public double Distance { get; set; }

    public double Time { get; set; }

    public string RoadName { get; set; }

    /// <summary>
    /// Read as int with no Specified flag, so an absent value reads as 0.
    /// </summary>
    public int Turn { get; set; }

    public string Text { get; set; }
}

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class GISRecordsGISRecordNode
{
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public double X { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public double Y { get; set; }
}
