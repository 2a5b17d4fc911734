/*
 * Converts a fleet-engine route output into a GIS line layer. Each resource period's start depot,
 * jobs and stop depot are walked in order, and the GIS records of each node become line features
 * carrying resource, period, start and stop node, drive, load and optional driving-direction
 * attributes. Write first scans the whole output to fix column widths and optional columns, then
 * builds every item through ProcessResourcePeriod, declares the header with CreateRoutesHeader and
 * emits each item with WriteItem. Nodes without a location have no geometry of their own, so
 * ProcessItemsWithoutLocation splits the preceding node's polyline among them in proportion to
 * their drive times. GenerateDynamicNodes reuses the same walk to report where such nodes fall on
 * that polyline.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TeldeRix;
using System.Linq;

using TeldeRix.Network;
using TeldeRix.Utilities;

namespace FeXml2Gis
{
	class RoutesLayer : BaseGisLayer
	{
		/// <summary>
		/// Parsed engine output; Write and GenerateDynamicNodes walk every resource period in it.
		/// </summary>
		FleetEngineOutput output;
		TeldeRix.Network.TGISFormat gisFormat;
		/// <summary>
		/// Created at the start of Write and disposed at its end, so it can be used only inside
		/// Write.
		/// </summary>
		GISWriterWrapper gisWriter;
		/// <summary>
		/// True when any job has DirectionInSpecified; adds the direction-out and direction-in
		/// columns to both the header and every item's values.
		/// </summary>
		bool writeDirections;
		/// <summary>
		/// Number of Load columns, taken from the first job that has loads; 0 leaves the Load
		/// columns out.
		/// </summary>
		int numCapacities;
		string path;
		/// <summary>
		/// String column widths are set in Write before CreateRoutesHeader reads them.
		/// </summary>
		byte rpIdMaxLength;
		byte nodeIdMaxLength;
		byte resourceIdMaxLength;
		/// <summary>
		/// True when any job GIS record has Directions; it enables the driving-direction columns
		/// and the running totals in CreateCalculatedFields.
		/// </summary>
		bool writeDrivingDirections;
		byte drivingDirectionsMaxLength;
		byte roadNameMaxLength;
		string outputFileName;
		/// <summary>
		/// Starts empty here; GenerateDynamicNodes builds and returns its own list rather than
		/// filling this one.
		/// </summary>
		public List<DynamicNode> DynamicNodes { get; private set; }

		public RoutesLayer(FleetEngineOutput output,
			TeldeRix.Network.TGISFormat gisFormat,
			string aPath,
			string aFileName)


		{
			this.output = output;
			this.gisFormat = gisFormat;
			this.path = aPath;
			this.outputFileName = aFileName;
			this.DynamicNodes = new List<DynamicNode>();
		}

		/// <summary>
		/// A position within one resource period: -1 is the start depot, the job count is the stop
		/// depot, and anything between is a job index.
		/// </summary>
		private class RouteNodeIndex
		{
			FleetEngineOutputResourcePeriod rp;

			public int Index { get; private set; }
			public NodeType NodeType { get; private set; }

			/// <summary>
			/// Leaves rp unset, so GetNode and Finished need an instance made by the other
			/// constructor.
			/// </summary>
			public RouteNodeIndex(NodeType nodeType, int i)
			{
				this.NodeType = nodeType;
				this.Index = i;
			}

			/// <summary>
			/// The node type follows from the index: with three jobs, -1 gives StartDepot, 3 gives
			/// StopDepot and 0 to 2 give Node.
			/// </summary>
			public RouteNodeIndex(FleetEngineOutputResourcePeriod rp, int aIndex)
			{
				this.rp = rp;
				this.Index = aIndex;
				if(aIndex == -1)
					this.NodeType = NodeType.StartDepot;
				else if(aIndex == rp.Jobs.Items.Count())
					this.NodeType = NodeType.StopDepot;
				else
					this.NodeType = NodeType.Node;
			}


			/// <summary>
			/// Returns null when the resource period has no start depot.
			/// </summary>
			internal static RouteNodeIndex Create(FleetEngineOutputResourcePeriodStartDepot fleetEngineOutputResourcePeriodStartDepot)
			{
				if (fleetEngineOutputResourcePeriodStartDepot != null)
					return new RouteNodeIndex(NodeType.StartDepot, -1);
				return null;
			}

			internal IRouteNode GetNode()
			{
				if (this.Index == -1)
					return this.rp.StartDepot;
				else if (this.Index == this.rp.Jobs.Items.Count())
					return this.rp.StopDepot;
				return this.rp.Jobs.Items[this.Index] as IRouteNode;
			}

			internal IRouteNode GetNextNode()
			{
				return null;
			}

			/// <summary>
			/// The first position is the start depot when present, otherwise job 0; a period with
			/// neither throws.
			/// </summary>
			internal static RouteNodeIndex Start(FleetEngineOutputResourcePeriod rp)
			{
				if (rp.StartDepot != null)
					return new RouteNodeIndex(rp, -1);
				if (rp.Jobs.Items.Count() > 0)
					return new RouteNodeIndex(rp, 0);
				throw new Exception("Resource period is empty");
			}

			/// <summary>
			/// The last valid index is the job count minus one, or the job count when a stop depot
			/// exists. With two jobs and a stop depot, Index 3 is finished and Index 2 is not.
			/// </summary>
			internal bool Finished()
			{
				int lastIndex = this.rp.Jobs.Items.Count() - 1;
				if (this.rp.StopDepot != null)
					lastIndex++;
				return this.Index > lastIndex;
			}
		}

		/// <summary>
		/// Running values after one GIS record: the clock after driving it, plus the cumulative
		/// time and distance within the resource period.
		/// </summary>
		class DrivingDirectionsCalculatedFields
		{
			public DateTime TimeStamp
			{
				get;
				set;
			}

			public double TotalTime { get; set; }

			public double TotalDistance { get; set; }
		}

		/// <summary>
		/// One leg to write: the GIS records drawn from StartItem toward StopItem. CalculatedFields
		/// holds one entry per record, and the two are matched by position in WriteItem.
		/// </summary>
		class ResourceLayerItem
		{
			public DrivingDirectionsCalculatedFields[] CalculatedFields { get; set; }

			public IRouteNode StartItem { get; set; }

			public IRouteNode StopItem { get; set; }

			public string ResourceId { get; set; }

			public string ResourcePeriodId { get; set; }

			public GISRecordsGISRecord[] GISRecords { get; set; }
		}

		enum NodeType
		{
			StartDepot,
			StopDepot,
			Node,
		}

		/// <summary>
		/// Everything the header needs is computed before it is written, because CreateRoutesHeader
		/// fixes the columns and WriteItem must supply values in the same order.
		/// </summary>
		internal void Write()
		{
			var fileName = System.IO.Path.Combine(path, outputFileName);
			this.gisWriter = new GISWriterWrapper(this.gisFormat, this.output.Result.CoordinateInformation, fileName);
			try
			{
				// The first job with loads sets the Load column count for every item; legs whose
				// start node has no loads get zeros in WriteItem.
				var jobsWithLoads = (from rp in this.output.ResourcePeriods
						  from job in rp.Jobs.Items.OfType<FleetEngineOutputResourcePeriodJobsJob>()
						  where job.Loads != null
						  select job).ToList();

				this.numCapacities = 0;
				if (jobsWithLoads.Count() > 0)
					this.numCapacities = jobsWithLoads.First().Loads.Length;

				this.writeDirections = (from rp in this.output.ResourcePeriods
										from job in rp.Jobs.Items.OfType<FleetEngineOutputResourcePeriodJobsJob>()
										where job.DirectionInSpecified
										select job).ToList().Count() > 0;

				// Max throws on an empty sequence, so an output without resource periods stops
				// here.
				this.rpIdMaxLength = (byte)this.output.ResourcePeriods.Max(rp => rp.Id.Length);
				this.nodeIdMaxLength = (byte)
					(from rp in this.output.ResourcePeriods
					 from job in rp.Jobs.Items.OfType<FleetEngineOutputResourcePeriodJobsJob>()
					 select job.Id.Length)
					.Concat(from rp in this.output.ResourcePeriods
							where rp.StartDepot != null
							select rp.StartDepot.Id.Length)
					.Concat(from rp in this.output.ResourcePeriods
							where rp.StopDepot != null
							select rp.StopDepot.Id.Length)
					.Max();

				// This query is deferred, so Count and both Max calls below each run it again over
				// all jobs.
				var gisRecordsJob = (from rp in this.output.ResourcePeriods
				                     from job in rp.Jobs.Items.OfType<FleetEngineOutputResourcePeriodJobsJob>()
				                     where job.GISRecords != null
				                     from gisRecord in job.GISRecords
				                     where gisRecord.Directions != null
				                     select gisRecord);

				this.writeDrivingDirections = gisRecordsJob.Count() > 0;
				this.drivingDirectionsMaxLength = 0;
				this.roadNameMaxLength = 0;
				if (writeDrivingDirections)
				{
					var longestDirections = gisRecordsJob.Max(i => i.Directions.Text.Length);
					var longestRoadName = gisRecordsJob.Max(i => i.Directions.RoadName.Length);
					// Capped at cMaxWidth so the width fits a byte field size.
					this.drivingDirectionsMaxLength = (byte)Math.Min(longestDirections, __Global.cMaxWidth);
					this.roadNameMaxLength = (byte)Math.Min(longestRoadName, __Global.cMaxWidth);
				}

				var resourceLayerItems = new List<ResourceLayerItem>();
				foreach (var rp in this.output.ResourcePeriods)
				{
					var items = CreateResourcePeriodItems(rp);
					resourceLayerItems.AddRange(items);
				}
				// An empty list means no node had GIS records, so there is nothing to draw.
				if (resourceLayerItems.Count == 0)
					throw new Exception("No items to write. FE xml output is probably incorrect");

				// Recomputed from the built items, replacing the width found above; both StartItem
				// and StopItem ids count, and a null node counts as length 0.
				this.nodeIdMaxLength = (byte)resourceLayerItems.Max(i => Math.Max(i.StartItem == null ? 0 : i.StartItem.Id.Length,
				                                                           i.StopItem == null ? 0 : i.StopItem.Id.Length));
				this.resourceIdMaxLength = (byte)resourceLayerItems.Max(i => i.ResourceId.Length);

				// The header must come first because it declares the columns that WriteItem's
				// values fill.
				CreateRoutesHeader();
				foreach (var item in resourceLayerItems)
				{
					WriteItem(item);
				}
			}
			finally
			{
				// Runs even when an exception is thrown mid-write.
				this.gisWriter.Dispose();
			}
		}

		/// <summary>
		/// Collects, in walk order, every item ProcessResourcePeriod reports for one resource
		/// period.
		/// </summary>
		private List<ResourceLayerItem> CreateResourcePeriodItems(FleetEngineOutputResourcePeriod rp)
		{
			var items = new List<ResourceLayerItem>();
			ProcessResourcePeriod(rp, i => items.Add(i));
			return items;
		}


		/// <summary>
		/// Walks every resource period as Write does and, for each leg whose start node has no
		/// location, records a DynamicNode at the first coordinate of that leg. For later nodes in
		/// a split run, that coordinate is the split point where the previous node's share ended.
		/// Break nodes keep their Ind; other nodes get -1.
		/// </summary>
		public List<DynamicNode> GenerateDynamicNodes()
		{
			var dynamicNodes = new List<DynamicNode>();
			foreach (var rp in this.output.ResourcePeriods)
			{
				ProcessResourcePeriod(rp, i =>
				                      {
					var n = i.StartItem;
					var items = i.GISRecords.SelectMany(r => r.Coordinates).ToArray();
					if (n.IsWithLocation == false)
					{
						sbyte ind = -1;
						if (n is FleetEngineOutputResourcePeriodJobsBreak)
							ind = (n as FleetEngineOutputResourcePeriodJobsBreak).Ind;
						dynamicNodes.Add(new DynamicNode(n, n.Id, items[0].X, items[0].Y, ind, rp.Id));
					}
				});
			}
			return dynamicNodes;
		}


		/// <summary>
		/// Orders the start depot, the IRouteNode jobs and the stop depot into one list and reports
		/// one item per leg through aAction; indexing nodes[0] throws if that list is empty.
		/// </summary>
		void ProcessResourcePeriod(FleetEngineOutputResourcePeriod rp,
		                           System.Action<ResourceLayerItem> aAction)
		{
			var resourceId = rp.ResourceId;

			var nodes = new List<IRouteNode>();
			if (rp.StartDepot != null)
				nodes.Add(rp.StartDepot);
			nodes.AddRange(rp.Jobs.Items.OfType<IRouteNode>());
			if (rp.StopDepot != null)
				nodes.Add(rp.StopDepot);

			var count = nodes.Count - 1;
			var i = 0;
			var totalDistance = 0d;
			var totalTime = 0d;
			// The direction clock starts at the first node's StartTime and, like both totals,
			// carries across every leg of this resource period.
			var timeStamp = nodes[0].StartTime;
			while (i <= count)
			{
				var currItem = nodes[i];
				var nextItem = i < count ? nodes[i + 1] : null;

				// Next node is unlocated: the current node's records are shared among it and the
				// following unlocated nodes up to the next located one. With nodes A, b, c, D
				// where only b and c lack a location, A's geometry becomes legs A→b, b→c and c→D,
				// and the walk resumes at D.
				if (nextItem != null && nextItem.IsWithLocation == false)
				{
					// The search starts after i + 1, which is already known to lack a location.
					var nextIndex = FindNextItemWithLocation(nodes, i + 1);

					ProcessItemsWithoutLocation(rp.ResourceId, rp.Id,
						nodes, i, nextIndex,
						aAction,
						ref totalDistance,
						ref timeStamp,
						ref totalTime);

					// If no located node follows, nextIndex is -1: the trailing run gave no items
					// and the walk of this resource period ends.
					if (nextIndex == -1)
						break;
					i = nextIndex;
					continue;
				}

				// A node without GIS records yields no item and leaves the running totals
				// unchanged.
				if (currItem != null && currItem.GISRecords != null)
				{

					var calcFields = CreateCalculatedFields(currItem, currItem.GISRecords, ref totalDistance, ref timeStamp, ref totalTime);
					var item = new ResourceLayerItem()
					{
						CalculatedFields = calcFields,
						ResourceId = resourceId,
						ResourcePeriodId = rp.Id,
						StartItem = currItem,
						StopItem = nextItem,
						GISRecords = currItem.GISRecords,
					};
					aAction.Invoke(item);
				}

				i++;
			}
		}

		/// <summary>
		/// Fills fields only when writeDrivingDirections is set; otherwise the array stays all null
		/// and the totals are untouched. For example, starting at 08:00 with record times 5 and 3,
		/// distances 2 and 1, and service time 10, the fields are (08:05, 5, 2) and (08:08, 8, 3),
		/// and the clock leaves at 08:18.
		/// </summary>
		private DrivingDirectionsCalculatedFields[] CreateCalculatedFields(IRouteNode node, GISRecordsGISRecord[] gisRecordsGisRecords, ref double totalDistance, ref DateTime timeStamp, ref double totalTime)
		{
			var calcFields = new DrivingDirectionsCalculatedFields[gisRecordsGisRecords.Length];
			if (this.writeDrivingDirections)
			{
				for (var j = 0; j < gisRecordsGisRecords.Length; j++)
				{
					var gisRecord = gisRecordsGisRecords[j];
					var drivingDirections = gisRecord.Directions;

					totalTime += drivingDirections.Time;
					totalDistance += drivingDirections.Distance;
					timeStamp = timeStamp.AddMinutes(drivingDirections.Time);
					calcFields[j] = new DrivingDirectionsCalculatedFields();
					calcFields[j].TimeStamp = timeStamp;
					calcFields[j].TotalTime = totalTime;
					calcFields[j].TotalDistance = totalDistance;
				}
				timeStamp = timeStamp.AddMinutes(node.ServiceTime + node.WaitTime);
			}
			return calcFields;
		}

		/// <summary>
		/// With a = 100, b = 101 and epsilon 0.01, diff / (absA + absB) is 1/201, about 0.005, so
		/// the result is true.
		/// </summary>
		public static bool NearlyEqual(double a, double b, double epsilon)
		{
			double absA = Math.Abs(a);
			double absB = Math.Abs(b);
			double diff = Math.Abs(a - b);

			if (a * b == 0)
			{// a or b or both are zero (or very close)
			 // relative error is not meaningful here
				return diff < (epsilon * epsilon);
			}
			else
			{ // use relative error
				return diff / (absA + absB) < epsilon;
			}
		}

		/// <summary>
		/// Returns the first (row, column) in row-major order whose value satisfies aPredicate, or
		/// null when none does.
		/// </summary>
		Pair<int, int> FindIndices<T>(List<List<T>> aItems,
		                              Predicate<T> aPredicate)
		{
			for (int i = 0; i < aItems.Count; i++)
			{
				var item = aItems[i];
				for (int j = 0; j < item.Count; j++)
				{
					if (aPredicate(item[j]))
						return new Pair<int, int>(i, j);
				}
			}
			return null;
		}

		/// <summary>
		/// Both bounds are inclusive.
		/// </summary>
		bool InRange(double a, double min, double max)
		{
			return a >= min && a <= max;
		}

		/// <summary>
		/// Flattens the lists with their indices, takes the first pair yielded by Convolve whose
		/// values bracket aTimeFraction, and returns both index pairs and the position between
		/// them. With values 0.2 and 0.6 and a fraction of 0.5, that position is 0.75; equal values
		/// give 0; no bracketing pair gives null.
		/// </summary>
		TeldeRix.Tuple<Pair<int, int>,
				Pair<int, int>,
				double> FindIndices(List<List<double>> aItems,
				                    double aTimeFraction)
		{
			var temparray = aItems.SelectMany(
				(i1, ind1) => i1.Select(
					(i2, ind2) => new { Indices = new Pair<int, int>(ind1, ind2), Item = i2 })).ToList();
			var ind = temparray.Convolve().Where(i => InRange(aTimeFraction, i.First.Item, i.Second.Item)).FirstOrDefault();
			if (ind != null)
			{
				var den = ind.Second.Item - ind.First.Item;
				var fraction = den == 0 ? 0 : (aTimeFraction - ind.First.Item) / (den);
				return new TeldeRix.Tuple<Pair<int, int>, Pair<int, int>, double>
				{
					Item1 = ind.First.Indices,
					Item2 = ind.Second.Indices,
					Item3 = fraction,
				};
			}
			return null;
		}

		/// <summary>
		/// Splits the polyline of nodes[currIndex] among the nodes from currIndex up to, but not
		/// including, nextIndex. Each node's share of the normalised length matches its share of
		/// the summed drive time, and one item is reported per node.
		/// </summary>
		void ProcessItemsWithoutLocation(string aResourceId,
			string aResourcePeriodId,
										 List<IRouteNode> nodes,
										 int currIndex, int nextIndex,
										 System.Action<ResourceLayerItem> aAction,
										 ref double totalDistance,
										 ref System.DateTime timeStamp,
										 ref double totalTime)
		{
			if (currIndex == -1 && nextIndex == -1)
				return;

			if (currIndex == -1 || nextIndex == -1)
			{
				return;
			}

			var prevItem = nodes[currIndex];

			// One array of segments per GIS record of the node whose geometry is being split.
			var allLines = prevItem.GISRecords.Select(rec => rec.Coordinates.Convolve().ToArray()).ToArray();

			// Straight-line length of each segment in coordinate units, via Dist.
			var dists = allLines.Select(r => r.Select(i => Dist(i.First, i.Second)));

			// Cumulative segment lengths across all records, continuing from the previous record's
			// last value. For two records with segment lengths [3,1] and [2], this gives
			// [[3,4],[6]]: one value per segment, where that segment ends.
			var foldedCumDists = dists.FoldList(
				 (r_acc, r) => r.FoldList(new Func<double, double, double>((acc, i) => i + acc), r_acc.Last()).ToList(),
				 new List<double> { 0 }).ToList();
			// Dividing by this total puts every cumulative value in the range 0 to 1, with the
			// last value equal to 1.
			var totalLength = foldedCumDists.Last().Last();

			List<List<double>> cumDistsN;
			// A zero-length polyline maps every position to 1, so every node lands on the first
			// segment.
			if (totalLength == 0)
				cumDistsN = foldedCumDists.Select(r => r.Select(i => 1.0).ToList()).ToList();
			else
				cumDistsN = foldedCumDists.Select(r => r.Select(i => i / totalLength).ToList()).ToList();

			// Drive times of the located node and each unlocated node before nextIndex.
			var itemsDriveTime = Enumerable.Range(currIndex, nextIndex - currIndex).Sum(i => nodes[i].DriveTime);

			var totalNodeDriveTime = 0d;
			var prevSegmentFraction = -1d;
			var prevSplitX = 0d;
			var prevSplitY = 0d;
			var prevYIndex = -1;
			var prevXIndex = -1;
			for (int index = currIndex; index < nextIndex; index++)
			{
				var node = nodes[index];
				var nextNode = index + 1 < nodes.Count ? nodes[index + 1] : null;
				totalNodeDriveTime += node.DriveTime;
				// Cumulative drive-time fraction at the end of this node's leg: drive times 6, 3
				// and 3 give 0.5, 0.75 and 1. A zero total gives every node 1.
				var nodeTimeFraction = (itemsDriveTime == 0) ? 1 : totalNodeDriveTime / itemsDriveTime;
				// Finds the first normalised cumulative distance at or beyond the fraction, so the
				// split falls inside segment y of record x.
				var indices = FindIndices(cumDistsN,
				                          i => nodeTimeFraction <= i);

				var x = indices.First;
				var y = indices.Second;


				// A record's first segment starts where the previous record ends.
				var x1 = x > 0 ? cumDistsN[x - 1].Last() : 0.0;
				var x2 = cumDistsN[x][0] - x1;
				if (y > 0)
				{
					// x1 is the normalized distance at the segment start and x2 is the segment's
					// normalized length. segmentFraction is therefore the position along that
					// segment, in the range 0..1.
					x1 = cumDistsN[x][y - 1];
					x2 = cumDistsN[x][y] - cumDistsN[x][y - 1];
				}


				var x11 = allLines[x][y].First.X;
				var y11 = allLines[x][y].First.Y;
				var x21 = allLines[x][y].Second.X;
				var y21 = allLines[x][y].Second.Y;

				var xx = x21 - x11;
				var yy = y21 - y11;
				// For example, a segment from (0,0) to (10,0) with x1 = 0.4, x2 = 0.2 and a
				// fraction of 0.5 gives a segmentFraction of 0.5 and a split point of (5,0).
				var offsetInSegment = nodeTimeFraction - x1;
				var segmentFraction = offsetInSegment / x2;
				var splitX = segmentFraction * xx + x11;
				var splitY = segmentFraction * yy + y11;

				var coords = new List<GISRecordsGISRecord>();

				// For every node after the first, the leg starts with the rest of the record where
				// the previous split fell, from the point after the split segment to that record's
				// end.
				if (prevYIndex != -1)
				{
					var coordsRecord = prevItem.GISRecords.ElementAt(prevXIndex);
					// The remainder keeps the fraction 1 - prevSegmentFraction of that record's
					// distance and time.
					var record = CreatePartialRecord(coordsRecord, prevYIndex + 1, coordsRecord.Coordinates.Length - 1, 1 - prevSegmentFraction);
					coords.Add(record);
				}

				// Next come the whole records strictly between the previous split record and
				// record x, then record x's points up to y when x differs from the previous
				// record.
				var records = Enumerable.ToArray(coords
				                                 .Concat(prevItem.GISRecords.Take(x + 1 - 1).Skip(prevXIndex + 1).ToList())
				                                 .Concat(prevXIndex != x ? new List<GISRecordsGISRecord> { CreatePartialRecord(prevItem.GISRecords.ElementAt(x), 0, y, segmentFraction) } : new List<GISRecordsGISRecord>()));

				// add last point to the first item
				if (prevYIndex != -1)
				{
					var coordsList = records[0].Coordinates.ToList();
					coordsList.Insert(0, new GISRecordsGISRecordNode() { X = prevSplitX, Y = prevSplitY });
					records[0].Coordinates = coordsList.ToArray();
				}

				//add first point to the last item
				var lastCoords = records[records.Length - 1].Coordinates.ToList();
				// Ending on the split point, which the next leg also starts from, makes
				// consecutive legs meet.
				lastCoords.Add(new GISRecordsGISRecordNode() { X = splitX, Y = splitY });
				records[records.Length - 1].Coordinates = lastCoords.ToArray();

				// The clock and totals continue from the caller's values, so split legs stay in
				// sequence with the rest of the period.
				var calcFields = CreateCalculatedFields(node, records, ref totalDistance, ref timeStamp, ref totalTime);
				ResourceLayerItem item = new ResourceLayerItem()
				{
					CalculatedFields = calcFields,
					ResourceId = aResourceId,
					ResourcePeriodId = aResourcePeriodId,
					StartItem = node,
					StopItem = nextNode,
					GISRecords = records
				};
				aAction.Invoke(item);

				// Saved so the next node's leg resumes where this one stopped.
				prevSplitX = splitX;
				prevSplitY = splitY;
				prevYIndex = y;
				prevXIndex = x;
				prevSegmentFraction = segmentFraction;
			}
		}

		/// <summary>
		/// Scales distance and time by aFraction and copies the road name, turn and text unchanged;
		/// a fraction of 0.25 turns 8 and 4 into 2 and 1.
		/// </summary>
		GISRecordsGISRecordDirections CreatePartialDirections(GISRecordsGISRecordDirections aDirections,
		                                                      double aFraction)
		{
			var directions = new GISRecordsGISRecordDirections
			{
				Distance = aDirections.Distance * aFraction,
				Time = aDirections.Time * aFraction,
				RoadName = aDirections.RoadName,
				Turn = aDirections.Turn,
				Text = aDirections.Text
			};
			return directions;
		}

		/// <summary>
		/// Lazily yields one two-point record for each consecutive pair of points, continuing
		/// across record boundaries, each with Directions text "1".
		/// </summary>
		IEnumerable<GISRecordsGISRecord> MakeIndividualRecords(GISRecordsGISRecord[] previousRecords)
		{
			GISRecordsGISRecordNode prevPoint = null;
			foreach (var record in previousRecords)
			{
				foreach (var point in record.Coordinates)
				{
					if (prevPoint != null)
						yield return new GISRecordsGISRecord
						{
							Directions = new GISRecordsGISRecordDirections { Text = "1" },
							Coordinates = new GISRecordsGISRecordNode[] { prevPoint, point }
						};
					prevPoint = point;
				}
			}
		}

		/// <summary>
		/// Keeps coordinates aStartIndex through aEndIndex inclusive, so start 2 and end 4 keep
		/// points 2, 3 and 4; null directions stay null.
		/// </summary>
		private GISRecordsGISRecord CreatePartialRecord(GISRecordsGISRecord aGISRecordsGISRecord,
			int aStartIndex, int aEndIndex,
			double aFraction)
		{
			var dd = aGISRecordsGISRecord.Directions;
			var changed = new GISRecordsGISRecord
			{
				Directions = dd != null ? CreatePartialDirections(dd, aFraction) : null,
				Coordinates = aGISRecordsGISRecord.Coordinates.Take(aEndIndex + 1).Skip(aStartIndex).ToArray(),
			};
			return changed;
		}

		/// <summary>
		/// Running sum over r that continues from the last value of rr_acc; Last throws if rr_acc
		/// is empty.
		/// </summary>
		List<double> aggregator(List<double> rr_acc, IEnumerable<double> r)
		{
			return list.FoldList(r,
			               (acc, i) => i + acc,
			               rr_acc.Last()).ToList();
		}

		/// <summary>
		/// Planar Euclidean distance between the X/Y of the two points.
		/// </summary>
		double Dist(GISRecordsGISRecordNode a, GISRecordsGISRecordNode b)
		{
			var x = a.X - b.X;
			var y = a.Y - b.Y;
			return Math.Sqrt(x * x + y * y);
		}

		/// <summary>
		/// Searches from p + 1 onward and returns -1 when no located node follows.
		/// </summary>
		int FindNextItemWithLocation(List<IRouteNode> nodes, int p)
		{
			for (int i = p + 1; i < nodes.Count(); i++)
			{
				if (nodes[i].IsWithLocation == true )
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Passes the item's records to aAction with the given resource id; a null item or null
		/// records are skipped.
		/// </summary>
		private void ProcessItem(IRouteNode item, string ResourceId, System.Action<IRouteNode, string, GISRecordsGISRecord[]> aAction)
		{
			if (item == null || item.GISRecords == null)
				return;
			aAction.Invoke(item, ResourceId, item.GISRecords);
		}

		/// <summary>
		/// Argument order matches the driving-direction columns declared in CreateRoutesHeader.
		/// </summary>
		string DrivingDirectionsToAttributeString(GISRecordsGISRecordDirections aDirections, DrivingDirectionsCalculatedFields aCalculatedFields)
		{
			return MakeAttributes(aCalculatedFields.TimeStamp,
				aDirections.RoadName,
				aDirections.Distance,
				aCalculatedFields.TotalDistance,
				aDirections.Time,
				aCalculatedFields.TotalTime,
				aDirections.Text);
		}



		/// <summary>
		/// Values are built in the same order, and under the same flags, as the columns
		/// CreateRoutesHeader declares.
		/// </summary>
		void WriteItem(ResourceLayerItem aItem)
		{
			var gisRecords = aItem.GISRecords;
			var parts = new List<object>();
			parts.Add(aItem.ResourceId);
			parts.Add(aItem.ResourcePeriodId);

			parts.Add(aItem.StartItem.Id);
			parts.Add(aItem.StartItem.TypeStr);
			parts.Add(aItem.StartItem.StartTime);

			// StopTime is taken from the stop node's StartTime.
			parts.Add(aItem.StopItem.Id);
			parts.Add(aItem.StopItem.TypeStr);
			parts.Add(aItem.StopItem.StartTime);
			if (this.writeDirections)
			{
				parts.Add(aItem.StartItem.DirectionOut);
				parts.Add(aItem.StopItem.DirectionIn);
			}
			parts.Add(aItem.StartItem.DriveDist);
			parts.Add(aItem.StartItem.DriveTime);


			if (this.numCapacities > 0)
			{
				// When the start node has no loads, zeros fill the columns; with numCapacities 2
				// that gives Ind 1 and Ind 2, both Value 0.
				var loadsArray = aItem.StartItem.Loads ??
					Enumerable.Range(1, numCapacities).Select((ind, i) => new FleetEngineOutputResourcePeriodJobsJobLoad { Ind = (sbyte)ind, Value = 0 }).ToArray();
				parts.Add(loadsArray);
			}

			var baseAttributes = MakeAttributes(parts);
			// Zip pairs each record with its calculated fields by position; without driving
			// directions those entries are null, and they are not read.
			var recordsWithFields = gisRecords.Zip(aItem.CalculatedFields);
			var tuples = recordsWithFields.Select(r => new
			{
				Directions = r.First.Directions,
				CalculatedFields = r.Second,
				Lines = r.First.Coordinates.Convolve().ToArray()
			}).ToArray();
			// A leg of exactly one segment is written as a single line; anything else becomes one
			// object per record with its segments numbered from 1.
			if (tuples.Count() == 1 && tuples.First().Lines.Count() == 1)
			{
				var leg = tuples[0];
				var attributeString = baseAttributes;
				if (writeDrivingDirections == true)
					attributeString += ("," + DrivingDirectionsToAttributeString(leg.Directions, leg.CalculatedFields));
				this.gisWriter.AddLine(leg.Lines[0].First.X, leg.Lines[0].First.Y, leg.Lines[0].Second.X, leg.Lines[0].Second.Y, attributeString);
				return;
			}

			foreach (var record in tuples)
			{
				var attributeString = baseAttributes;
				if (writeDrivingDirections == true)
					attributeString += ("," + DrivingDirectionsToAttributeString(record.Directions, record.CalculatedFields));
				this.gisWriter.AddObject(record.Lines.Length, attributeString);

				for (var i = 0; i < record.Lines.Length; i++)
				{
					var coord = record.Lines[i];
					this.gisWriter.AddSection2(i + 1, coord.First.X, coord.First.Y, coord.Second.X, coord.Second.Y);
				}
			}
		}

		/// <summary>
		/// Keeps only lines whose endpoints differ in both X and Y.
		/// </summary>
		Pair<GISRecordsGISRecordNode, GISRecordsGISRecordNode>[] OptimizeLines(Pair<GISRecordsGISRecordNode, GISRecordsGISRecordNode>[] lines)
		{
			var res = from line in lines
			          where (line.First.X != line.Second.X && (!(line.First.Y == line.Second.Y)))
			          select line;
			return res.ToArray();
		}

		/// <summary>
		/// The dxf format gets shorter field names. Every AddField must come before StartHeader,
		/// and widths come from Write.
		/// </summary>
		private void CreateRoutesHeader()
		{
			bool shortNames = (gisFormat == TGISFormat.dxf);

			this.gisWriter.AddField("ResourceID", TGISField.gisfString, this.resourceIdMaxLength);
			if (gisFormat == TGISFormat.dxf)
				this.gisWriter.AddField("RP_ID", TGISField.gisfString, this.rpIdMaxLength);
			else
				this.gisWriter.AddField("ResourcePeriodID", TGISField.gisfString, this.rpIdMaxLength);
			this.gisWriter.AddField("StartID", TGISField.gisfString, this.nodeIdMaxLength);

			this.gisWriter.AddField("StartType", TGISField.gisfString, 8);
			this.gisWriter.AddField("StartTime", TGISField.gisfDate);
			this.gisWriter.AddField("StopID", TGISField.gisfString, this.nodeIdMaxLength);
			this.gisWriter.AddField("StopType", TGISField.gisfString, 8);
			this.gisWriter.AddField("StopTime", TGISField.gisfDate);

			if (this.writeDirections)
			{
				if (shortNames)
				{
					this.gisWriter.AddField("Dir_Out", TGISField.gisfNumber);
					this.gisWriter.AddField("Dir_In", TGISField.gisfNumber);
				}
				else
				{
					this.gisWriter.AddField("DirectionOut", TGISField.gisfNumber);
					this.gisWriter.AddField("DirectionIn", TGISField.gisfNumber);
				}
			}
			this.gisWriter.AddField("DriveDist", TGISField.gisfLogical);
			this.gisWriter.AddField("DriveTime", TGISField.gisfLogical);
			for (int i = 1; i <= this.numCapacities; i++)
			{
				this.gisWriter.AddField("Load" + i, TGISField.gisfLogical);
			}

			if (this.writeDrivingDirections)
			{
				this.gisWriter.AddField("TimeStamp", TGISField.gisfDate);
				this.gisWriter.AddField("RoadName", TGISField.gisfString, this.roadNameMaxLength);
				this.gisWriter.AddField("DD_Dist", TGISField.gisfLogical);
				this.gisWriter.AddField(shortNames ? "DD_TDist" : "DD_TotalDist", TGISField.gisfLogical);
				this.gisWriter.AddField("DD_Time", TGISField.gisfLogical);
				this.gisWriter.AddField(shortNames ? "DD_TTime" : "DD_TotalTime", TGISField.gisfLogical);
				this.gisWriter.AddField(shortNames ? "Directns" : "Directions", TGISField.gisfString, this.drivingDirectionsMaxLength);
			}

			// Called after every field is added; declares the layer as lines.
			this.gisWriter.StartHeader(TObjectTypes.gisLines);
		}
	}
}
