/*
 * Exports depots, job pickups and deliveries, unassigned standby jobs and dynamic nodes of a
 * fleet-engine run as point records in a GIS file. Write gathers them from the input and output
 * models into RPDestPoint rows, pairing each with the output route node that holds its schedule,
 * and orders them by resource period and start time. Before any row it scans the data to choose
 * the optional columns and the string widths. CreateJobsHeader declares the columns from those
 * fields and WriteDestPoint fills each row in the same order, so the two must change together.
 * FindRouteNode also sets StandbyNode or BreakNode on the dynamic nodes it resolves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using TeldeRix.Network;

namespace FeXml2Gis
{
    class JobLayer : BaseGisLayer
    {
        /// <summary>
        /// The input model supplies jobs, depots, parameters and resource breaks, and the output
        /// model supplies the routed schedule and the unassigned job list.
        /// </summary>
        FleetEngineInput input;
        FleetEngineOutput output;
        /// <summary>
        /// Assigned only inside Write's using block, so CreateJobsHeader and WriteDestPoint may use
        /// it only while Write runs.
        /// </summary>
        GISWriterWrapper gisWriter;
        bool writeCurbApproachFields;
        /// <summary>
        /// Taken from input.Parameters.NumCapacities, this gives one Load column per capacity,
        /// numbered from 1.
        /// </summary>
        byte numCapacities;
        string path;
        bool writeOnBoardTime;
        /// <summary>
        /// Each string width is the longest value of that column over all points, so no value is
        /// cut.
        /// </summary>
        byte idFieldSize;
        byte rp_idFieldSize;
        byte jobTypeFieldSize;
        TGISFormat gisFormat;
        /// <summary>
        /// Set to the largest time-window count on any point, so that every row can be padded to
        /// the same number of TimeWindow columns.
        /// </summary>
        byte numberOfTimeWindows;
        /// <summary>
        /// FindRouteNode uses this map to look up the output job type for a point type. Break has
        /// no entry because breaks are matched by index instead.
        /// </summary>
        Dictionary<DestPointType, FleetEngineOutputResourcePeriodJobsJobJobType> DestPointTypeToJobType = new Dictionary<DestPointType, FleetEngineOutputResourcePeriodJobsJobJobType>() {
            { DestPointType.Pickup, FleetEngineOutputResourcePeriodJobsJobJobType.Pickup },
            { DestPointType.Delivery, FleetEngineOutputResourcePeriodJobsJobJobType.Delivery },
            { DestPointType.StandbyJob, FleetEngineOutputResourcePeriodJobsJobJobType.StandbyJob }
        };
        bool writeCompetences;
        /// <summary>
        /// FindRouteNode writes StandbyNode or BreakNode into these nodes while Write's queries
        /// run.
        /// </summary>
        List<DynamicNode> dynamicNodes;
        string outputFileName;

        /// <summary>
        /// Only stores its arguments. Nothing is read or written until Write is called.
        /// </summary>
        public JobLayer(FleetEngineInput input, FleetEngineOutput output, List<DynamicNode> dynamicNodes, TGISFormat gisFormat, string aPath, string aFileName)
        {
            this.input = input;
            this.output = output;
            this.gisFormat = gisFormat;
            path = aPath;
            this.dynamicNodes = dynamicNodes;
            outputFileName = aFileName;
        }

        /// <summary>
        /// Returns false both for a null array and for a zero-length one.
        /// </summary>
        private static bool IsNonEmpty<T>(T[] aArr)
        {
            return aArr != null && aArr.Length > 0;
        }

        internal void Write()
        {
            string pathName = Path.Combine(path, outputFileName);
            // The Direction and AvoidUTurn columns exist only when at least one pickup or delivery
            // specifies either value. WriteDestPoint checks the same flag, so the header and the rows
            // stay aligned.
            writeCurbApproachFields = (from job in input.Jobs.Items.OfType<FleetEngineInputJobsJob>()
                                       where (job.Pickup != null && (job.Pickup.DirectionSpecified || job.Pickup.AvoidUTurnSpecified)) ||
                                             (job.Delivery != null && (job.Delivery.DirectionSpecified || job.Delivery.AvoidUTurnSpecified))
                                       select job).Count() > 0;
            // Adds the Competences column when at least one job or standby job has a non-empty
            // competence list, which is why the two counts are summed.
            writeCompetences = (from job in input.Jobs.Items.OfType<FleetEngineInputJobsJob>()
                               where IsNonEmpty(job.Competences)
                               select job).Count() +
                              (from job in input.Jobs.Items.OfType<FleetEngineInputJobsStandbyJob>()
                               where IsNonEmpty(job.Competences)
                               select job).Count() > 0;
            // The writer is disposed when the block ends, after the header and every row have been
            // written.
            using (gisWriter = new GISWriterWrapper(gisFormat, output.Result.CoordinateInformation, pathName))
            {
                numCapacities = input.Parameters.NumCapacities;
                // Adds the OnBoardTime column only when some routed output job has
                // OnBoardTimeSpecified set.
                writeOnBoardTime = ( from a in ( from rp in output.ResourcePeriods
                                                 from job in rp.Jobs.Items.OfType<FleetEngineOutputResourcePeriodJobsJob>() 
                                                select new {rp, job}  )
                                     where a.job.OnBoardTimeSpecified == true
                                    select a.job).Count() > 0;
                // Stays empty when the input has no depots, so no depot rows are written.
                var depotPoints = new List<RPDestPoint>();
                if (input.Depots != null)
                {
                    // A depot gets one row for each resource period that starts at it. A depot
                    // that is both start and stop of a period therefore appears twice, with
                    // different route nodes.
                    var depotToStartInRPDestPoint = from depot in input.Depots
                                 from rp in output.ResourcePeriods
                                                    where rp.StartDepot != null && depot.Id == rp.StartDepot.Id
                                                    select new RPDestPoint() { ResourcePeriodId = rp.Id, PointType = "StartDepot", Job = depot, DestPoint = depot, RouteNode = rp.StartDepot };

                    var depotToStopInRPDestPoint = from depot in input.Depots
                                                   from rp in output.ResourcePeriods
                                                   where rp.StopDepot != null && depot.Id == rp.StopDepot.Id
                                                   select new RPDestPoint() { ResourcePeriodId = rp.Id, PointType = "StopDepot", Job = depot, DestPoint = depot, RouteNode = rp.StopDepot };

                    var depotDepotInRPDestPoints =  depotToStartInRPDestPoint.Concat(depotToStopInRPDestPoint);
                    // Depots used by no period as start or stop get a single row with an empty
                    // RP_ID and no route node, so they still show on the map.
                    var depotsNotInRPDestPoint = from depot in input.Depots
                                                 join depotId in input.Depots.Select(i => i.Id).Except(depotDepotInRPDestPoints.Select(i => i.Job.Id)) on depot.Id equals depotId
                                                   select new RPDestPoint() { ResourcePeriodId = "", PointType = "Depot", Job = depot, DestPoint = depot, RouteNode = null };


                    depotPoints = depotDepotInRPDestPoints.Concat(depotsNotInRPDestPoint).ToList();
                }


                // Each routed output job is matched to its input job by Id and job type. A job
                // found in two periods yields two rows.
                var jobToPickupInRPDestPoint = from a in (from job in input.Jobs.Items.OfType<FleetEngineInputJobsJob>()
                                                          from rp in output.ResourcePeriods
                                                          from rpjob in rp.Jobs.Items.OfType<FleetEngineOutputResourcePeriodJobsJob>()
                                                          select new { job, rp, rpjob })
                                               where a.job.Id == a.rpjob.Id && a.rpjob.JobType == FleetEngineOutputResourcePeriodJobsJobJobType.Pickup
                                               select new RPDestPoint() { ResourcePeriodId = a.rp.Id, PointType = "Pickup", Job = a.job, DestPoint = a.job.Pickup, RouteNode = a.rpjob };

                var jobToDeliveryInRPDestPoint = from a in (from job in input.Jobs.Items.OfType<FleetEngineInputJobsJob>()
                                                            from rp in output.ResourcePeriods
                                                            from rpjob in rp.Jobs.Items.OfType<FleetEngineOutputResourcePeriodJobsJob>()
                                                            select new { job, rp, rpjob })
                                                 where a.job.Id == a.rpjob.Id && a.rpjob.JobType == FleetEngineOutputResourcePeriodJobsJobJobType.Delivery
                                                 select new RPDestPoint() { ResourcePeriodId = a.rp.Id, PointType = "Delivery", Job = a.job, DestPoint = a.job.Delivery, RouteNode = a.rpjob };

                var jobInRPDestPoint = jobToPickupInRPDestPoint.Concat(jobToDeliveryInRPDestPoint);

                // With no unassigned list this falls back to an empty array, so the unassigned
                // queries below produce no rows.
                var jobIds = output.UnassignedJobs == null ? new string[0] : (output.UnassignedJobs.Select(i => i.Id));
                
                // An unassigned job without a pickup or delivery point simply gets no row for that
                // side.
                var jobToPickupInUnassignedDestPoint = from a in ((from job in input.Jobs.Items.OfType<FleetEngineInputJobsJob>()
                                                          join jobid in jobIds on job.Id equals jobid
                                                          select new { job, jobid }))
                                                       where a.job.Pickup != null
                                                       select new RPDestPoint() { ResourcePeriodId = "", PointType = "Pickup", Job = a.job, DestPoint = a.job.Pickup, RouteNode = null };

                var jobToDeliveryInUnassignedDestPoint = from a in ((from job in input.Jobs.Items.OfType<FleetEngineInputJobsJob>()
                                                             join jobid in jobIds on job.Id equals jobid
                                                             select new { job, jobid }))
                                                       where a.job.Delivery != null
                                                       select new RPDestPoint() { ResourcePeriodId = "", PointType = "Delivery", Job = a.job, DestPoint = a.job.Delivery, RouteNode = null };

                // Standby jobs are added here only when they are in the unassigned list. They have
                // no period and no schedule.
                var standbyInRPDestPoint = from job in input.Jobs.Items.OfType<FleetEngineInputJobsStandbyJob>()
                                            join jobid in jobIds on job.Id equals jobid
                                            select new RPDestPoint() { ResourcePeriodId = "", PointType = "Standby", Job = job, DestPoint = job, RouteNode = null };
                // These queries are deferred, so they run again for every Max below and for the
                // final loop. FindRouteNode assigns StandbyNode while one pass runs, which means
                // the StandbyNode filter here and at the break query sees whatever earlier passes
                // have set.
                var dynamicNodeInRPDestPoint = from dynamicNode in dynamicNodes
                                               where dynamicNode.StandbyNode != null
                                                 select new RPDestPoint() { ResourcePeriodId = dynamicNode.ResourcePeriodId, PointType = dynamicNode.JobTypeStr, Job = dynamicNode, DestPoint = dynamicNode, RouteNode = FindRouteNode(dynamicNode.Id, dynamicNode) };
                var breakNodeInRPDestPoint = from dynamicNode in dynamicNodes
                                             where dynamicNode.StandbyNode == null
                                                    select new RPDestPoint() { ResourcePeriodId = dynamicNode.ResourcePeriodId, PointType = dynamicNode.JobTypeStr, Job = dynamicNode, DestPoint = dynamicNode, RouteNode = FindRouteNode(dynamicNode.Id, dynamicNode) };


                var rpDestPoints = jobInRPDestPoint.Concat(jobToPickupInUnassignedDestPoint).Concat(jobToDeliveryInUnassignedDestPoint).Concat(standbyInRPDestPoint).Concat(dynamicNodeInRPDestPoint);
                
                // Depots are placed first. OrderBy is a stable sort, so when keys tie a depot row
                // stays ahead of a job row.
                var allDestPoints = depotPoints.Concat(rpDestPoints).Concat(breakNodeInRPDestPoint);
                // Unrouted points have no route node, so they sort by this latest start time and
                // come after the routed points of the same route. With no routed point at all it
                // is the default date, which every point then shares.
                var maxStartTime = allDestPoints.Where(i => i.RouteNode != null).Select(i => i.RouteNode.StartTime).DefaultIfEmpty().Max();
                // The empty RP_ID of unrouted depots and unassigned jobs sorts before any real
                // period id, so those rows are written first.
                var destPointsInRouteOrder = allDestPoints.OrderBy(i => i.ResourcePeriodId).ThenBy(i => i.RouteNode != null ? i.RouteNode.StartTime : maxStartTime);

                // Max needs at least one point, and with none it throws. For example, a longest id
                // of eight characters makes the ID column eight wide.
                idFieldSize = (byte)allDestPoints.Max(i => i.Job.Id.Length);
                rp_idFieldSize = (byte)allDestPoints.Max(i => i.ResourcePeriodId.Length);
                jobTypeFieldSize = (byte)allDestPoints.Max(i => i.PointType.Length);
                // For example, points with 0, 2 and 3 windows give three TimeWindow columns.
                numberOfTimeWindows = allDestPoints.Max(i => GetNumberOfTimeWindows(i.DestPoint));

                // The header has to be finished before the first row, because each row is matched
                // to its columns by position.
                CreateJobsHeader();
                foreach (var destPoint in destPointsInRouteOrder)
                {
                    WriteDestPoint(destPoint);
                }
            }
        }

        /// <summary>
        /// A point without a time-window array counts as zero windows.
        /// </summary>
        private byte GetNumberOfTimeWindows(IDestPoint aDestPoint)
        {
            if (aDestPoint.TimeWindows != null)
            {
                return (byte)aDestPoint.TimeWindows.Length;
            }
            else
            {
                return 0;
            }
        }

        private void WriteDepot(FleetEngineInputDepot aDepot)
        {
            WritePoint(aDepot, aDepot);
        }

        /// <summary>
        /// Only FleetEngineInputJobsJob objects are written: the pickup always, and the delivery
        /// only when one exists. Any other object is ignored.
        /// </summary>
        private void WriteJob(object aJob)
        {
            if (aJob is FleetEngineInputJobsJob)
            {
                FleetEngineInputJobsJob job = (FleetEngineInputJobsJob)aJob;
                WritePoint(job, job.Pickup);
                if (job.Delivery != null)
                {
                    WritePoint(job, job.Delivery);
                }
            }
        }

        /// <summary>
        /// The order of the AddField calls fixes the column order that WriteDestPoint repeats value
        /// by value.
        /// </summary>
        private void CreateJobsHeader()
        {
            gisWriter.AddField("ID", TGISField.ftString, idFieldSize, 0);
            gisWriter.AddField("RP_ID", TGISField.ftString, rp_idFieldSize, 0);
            gisWriter.AddField("JobType", TGISField.ftString, jobTypeFieldSize, 0);
            if (writeCurbApproachFields)
            {
                gisWriter.AddField("Direction", TGISField.ftSigned, 0, 0);
                gisWriter.AddField("AvoidUTurn", TGISField.ftBool, 0, 0);
            }
            for (int i = 1; i <= numCapacities; i++)
            {
                gisWriter.AddField("Load"+i, TGISField.ftDouble, 0, 0);    
            }

            if (writeCompetences)
            {
                // Competences are written to one fixed 255-wide string column.
                gisWriter.AddField("Competences", TGISField.ftString, 255, 0);    
            }


            for (int i = 0; i < numberOfTimeWindows; i++)
            {
                // Each window goes into its own 44-wide string column, named TimeWindow_1,
                // TimeWindow_2, and so on.
                gisWriter.AddField("TimeWindow_" + (i + 1), TGISField.ftString, 44, 0);
            }

            gisWriter.AddField("StartTime", TGISField.ftDateTime, 0, 0);

            gisWriter.AddField("WaitTime", TGISField.ftDouble, 0, 0);

            // DBF limits field names to ten characters, so ServiceTime and OnBoardTime, eleven
            // characters each, get shortened names.
            if (gisFormat == TGISFormat.gfDBF)
            {
                gisWriter.AddField("SrvcTime", TGISField.ftDouble, 0, 0);
            }
            else
            {
                gisWriter.AddField("ServiceTime", TGISField.ftDouble, 0, 0);
            }
            if (writeOnBoardTime)
            {
                if (gisFormat == TGISFormat.gfDBF)
                {
                    gisWriter.AddField("OnbTime", TGISField.ftDouble, 0, 0);
                }
                else
                {
                    gisWriter.AddField("OnBoardTime", TGISField.ftDouble, 0, 0);
                }
            }

            // Closes the column list and declares that the records are points.
            gisWriter.StartHeader(TeldeRix.Network.TObjectTypes.otPoint);
            
        }

        /// <summary>
        /// A point without a route node is written with an empty start time and zero wait, service
        /// and on-board times.
        /// </summary>
        private void WriteDestPoint(RPDestPoint aRPDestPoint)
        {
            string startTime = "";
            double waitTime = 0;
            double serviceTime = 0;
            double onBoardTime = 0;

            if (aRPDestPoint.RouteNode != null)
            {
                // This produces a 17-digit year-to-millisecond string, which sorts as text in time
                // order.
                startTime = aRPDestPoint.RouteNode.StartTime.ToString("yyyyMMddHHmmssfff");
                waitTime = aRPDestPoint.RouteNode.WaitTime;
                serviceTime = aRPDestPoint.RouteNode.ServiceTime;
                onBoardTime = aRPDestPoint.RouteNode.OnBoardTime;

            }

            var valuesList = new List<object>();
            valuesList.Add(aRPDestPoint.Job.Id);
            valuesList.Add(aRPDestPoint.ResourcePeriodId);
            valuesList.Add(aRPDestPoint.PointType);
            // Each optional value is added under the same flag that created its column, so the
            // values line up with the header.
            if (writeCurbApproachFields)
            {
                valuesList.Add(aRPDestPoint.DestPoint.Direction);
                valuesList.Add(aRPDestPoint.DestPoint.AvoidUTurn);
            }
            if (numCapacities > 0)
            {
                // When a job has no demands, an array of numCapacities zeros is written instead,
                // for example {0.0, 0.0, 0.0} for three capacities.
                if (aRPDestPoint.Job.Demands == null)
                {
                    valuesList.Add((from i in Enumerable.Range(0, numCapacities)
                                    select 0.0).ToArray());
                }
                else
                {
                    valuesList.Add(aRPDestPoint.Job.Demands);
                }
            }
            if (writeCompetences)
            {
                valuesList.Add(aRPDestPoint.Job.Competences);
            }
            if (numberOfTimeWindows > 0)
            {
                // Pads the point's windows to the common count so that every row has the same
                // number of window values.
                var timeWindows = MakeFixedNumberOfTimeWindows(aRPDestPoint.DestPoint.TimeWindows, numberOfTimeWindows);
                valuesList.Add(timeWindows);
            }

            valuesList.Add(startTime);
            valuesList.Add(waitTime);
            valuesList.Add(serviceTime);
            if (writeOnBoardTime)
            {
                valuesList.Add(onBoardTime);
            }

            string attributes = MakeAttributes(valuesList);
            // A point without coordinates goes through AddObject with 0 instead of AddPoint, so
            // its attributes are still written.
            if (aRPDestPoint.DestPoint.IsWithCoordinates)
            {
                gisWriter.AddPoint(aRPDestPoint.DestPoint.X, aRPDestPoint.DestPoint.Y, attributes);
            }
            else
            {
                gisWriter.AddObject(0, attributes);
            }
        }

        /// <summary>
        /// Copies the given windows into an array of the requested length and leaves the remaining
        /// slots null. For example, two windows with a count of 3 give [w1, w2, null]. The loop
        /// assumes the input is no longer than the count, which holds because the count is the
        /// maximum over all points.
        /// </summary>
        private JobTimeWindow[] MakeFixedNumberOfTimeWindows(JobTimeWindow[] aJobTimeWindows, byte numberOfTimeWindows)
        {
            var timeWindows = new JobTimeWindow[numberOfTimeWindows];
            if (aJobTimeWindows != null)
            {
                for (int i = 0; i < aJobTimeWindows.Length; i++)
                {
                    timeWindows[i] = aJobTimeWindows[i];
                }
            }

            return timeWindows;
        }

        /// <summary>
        /// Looks up its own route node and writes ID, job type, the optional curb, load and
        /// competence values, all time windows, the start time in default ToString form and the
        /// wait time.
        /// </summary>
        private void WritePoint(IJob job, IDestPoint destPoint)
        {
            IRouteNode resourcePeriodJobsJob = FindRouteNode(job.Id, destPoint);
            string startTime = "";
            double waitTime = 0;
            if (resourcePeriodJobsJob != null)
            {
                startTime = resourcePeriodJobsJob.StartTime.ToString();
                waitTime = resourcePeriodJobsJob.WaitTime;
            }

            var valuesList = new List<object>();
            valuesList.Add(job.Id);
            valuesList.Add(destPoint.JobTypeStr);
            if (writeCurbApproachFields)
            {
                valuesList.Add(destPoint.Direction);
                valuesList.Add(destPoint.AvoidUTurn);
            }
            if (numCapacities > 0)
            {
                if (job.Demands == null)
                {
                    valuesList.Add((from i in Enumerable.Range(0, numCapacities)
                                    select 0.0).ToArray());
                }
                else
                {
                    valuesList.Add(job.Demands);
                }
            }
            if (writeCompetences)
            {
                valuesList.Add(job.Competences);
            }
            if (destPoint.TimeWindows == null)
            {
                valuesList.Add(new JobTimeWindow[0]);
            }
            else
            {
                valuesList.Add(destPoint.TimeWindows);
            }
            valuesList.Add(startTime);
            valuesList.Add(waitTime);

            string attributes = MakeAttributes(valuesList);

            gisWriter.AddPoint(destPoint.X, destPoint.Y, attributes);
        }

        /// <summary>
        /// For pickup, delivery and standby points it returns the first output job in any period
        /// with the same id and job type, or null if there is none. For a break it returns the
        /// output break that has the node's period id and index. Any other point type gives null.
        /// </summary>
        private IRouteNode FindRouteNode(string aId, IDestPoint aDestPoint)
        {
            if (aDestPoint.DestPointType == DestPointType.Pickup || aDestPoint.DestPointType == DestPointType.Delivery || aDestPoint.DestPointType == DestPointType.StandbyJob)
            {
                var jobType = DestPointTypeToJobType[aDestPoint.DestPointType];
                var resourcePeriodJobsJob = (from a in (from rp in output.ResourcePeriods
                                                    from job in rp.Jobs.Items.OfType<FleetEngineOutputResourcePeriodJobsJob>()
                                                    select new { rp, job })
                                         where a.job.Id == aId && a.job.JobType == jobType
                                         select a.job).FirstOrDefault();

                // A standby point must be a DynamicNode, and a standby input job with the same id
                // must exist, otherwise First throws. That input job is stored as the node's
                // StandbyNode.
                if(aDestPoint.DestPointType == DestPointType.StandbyJob)
                {
                    var standbyNode = aDestPoint as DynamicNode;
                    var inputJob = (from j in input.Jobs.Items.OfType<FleetEngineInputJobsStandbyJob>() where j.Id == aId select j).First();
                    standbyNode.StandbyNode = inputJob;
                }

                return resourcePeriodJobsJob;
            }
            else if (aDestPoint.DestPointType == DestPointType.Break)
            {
                var dynamicNode = aDestPoint as DynamicNode;
                sbyte breakIndex = dynamicNode.BreakIndex;
                string resourcePeriodId = dynamicNode.ResourcePeriodId;
                var resourcePeriodJobsBreak = (from a in (from rp in output.ResourcePeriods
                                                         from brk in rp.Jobs.Items.OfType<FleetEngineOutputResourcePeriodJobsBreak>()
                                                         select new { rp, brk })
                                             where a.rp.Id == resourcePeriodId && a.brk.Ind == breakIndex 
                                             select a.brk).FirstOrDefault();
                
                // The input resource period with the node's period id must exist, otherwise First
                // throws. Its Breaks array is indexed by the node's BreakIndex to set BreakNode.
                var dynamicNodeResourcePeriod =  (from a in (from r in input.Resources
                                  from rp in r.ResourcePeriods
                                  select new { r, rp })
                                  where a.rp.Id == resourcePeriodId
                                  select a.rp).First();
                dynamicNode.BreakNode = dynamicNodeResourcePeriod.Breaks[breakIndex];

                

                return resourcePeriodJobsBreak;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// One output row. Job supplies the ID, demands and competences. DestPoint supplies the
        /// coordinates, curb approach and time windows. RouteNode holds the schedule and is null
        /// for unrouted points, and PointType fills the JobType column.
        /// </summary>
        private class RPDestPoint
        {
            public string ResourcePeriodId { get; set; }
            public string PointType { get; set; }
            public IJob Job { get; set; }
            public IDestPoint DestPoint { get; set; }
            public IRouteNode RouteNode { get; set; }
        }
    }
}
