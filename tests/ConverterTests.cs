/*
 * Runs FeXmlConverter end to end on the sample plan files. Each test writes into a new temporary
 * folder, so outputs never mix. The tests read the written layers back with GisFiles and check the
 * order and values of the Jobs and Routes records, the shapefile geometry, every other output
 * format, conversion from text, plans with unusual routes or no routes, and which arguments and
 * plans are refused.
 */
using System;
using System.IO;
using System.Linq;
using FeXml2Gis;
using FleetEngine;
using TeldeRix.Network;
using Xunit;

namespace Tests
{
    public class ConverterTests
    {
        /// <summary>
        /// Sample files are found in a data folder beside the test assembly, not in the working
        /// directory.
        /// </summary>
        public static string Data(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);

        /// <summary>
        /// Converts the sample input and output XML into a new folder and returns that folder's
        /// path.
        /// </summary>
        static string Convert(TGISFormat format)
        {
            string dir = GisFiles.TempDir();
            new FeXmlConverter().CreateGIS(true, true, Data("plan-input.xml"), Data("plan-output.xml"), dir, format, "", "");
            return dir;
        }

        /// <summary>
        /// IndexOf gives -1 for a column name that does not exist, so indexing each row then throws
        /// IndexOutOfRangeException instead of returning an empty column.
        /// </summary>
        static string[] Column((string[] Names, string[][] Rows) table, string name)
        {
            int i = Array.IndexOf(table.Names, name);
            return table.Rows.Select(r => r[i]).ToArray();
        }

        [Fact]
        public void DbfJobsAndRoutesCarryThePlan()
        {
            string dir = Convert(TGISFormat.gfDBF);
            var jobs = GisFiles.ReadDbf(Path.Combine(dir, "Jobs.DBF"));
            // Unassigned and unused points first, then the route in time order, breaks and
            // standby jobs placed on it.
            Assert.Equal(new[] { "D2", "J2", "J2", "D1", "J1", "S1", "B1", "J1", "D1" }, Column(jobs, "ID"));
            Assert.Equal(new[] { "Depot", "Pickup", "Delivery", "StartDepot", "Pickup", "Standby", "Break", "Delivery", "StopDepot" }, Column(jobs, "JobType"));
            // The fifth record is J1's pickup, the first job on the route after D2, J2, J2 and D1.
            var j1 = jobs.Rows[4];
            // The whole row is compared in column order. Numbers appear as the fixed 11-decimal
            // text left after ReadDbf trims the padding.
            Assert.Equal(new[] { "J1", "RP1", "Pickup", "1", "T", "2.50000000000", "Crane", "2024-03-02T08:00:00 - 2024-03-02T10:00:00", "20240302080500000", "0.00000000000", "5.00000000000", "12.50000000000" }, j1);
            // The seventh record is the break B1.
            Assert.Equal("2024-03-02T08:10:00 - 2024-03-02T09:00:00", Column(jobs, "TimeWindow")[6]);

            var routes = GisFiles.ReadDbf(Path.Combine(dir, "Routes.DBF"));
            // There are six legs, from the start depot D1 back to D1 as the final stop.
            Assert.Equal(new[] { "D1", "J1", "J1", "S1", "B1", "J1" }, Column(routes, "StartID"));
            Assert.Equal(new[] { "J1", "S1", "S1", "B1", "J1", "D1" }, Column(routes, "StopID"));
            Assert.Equal(new[] { "Head north", "Turn right", "Go straight", "Go straight", "Go straight", "Return to depot" }, Column(routes, "Directions"));
            Assert.Equal("2.50000000000", Column(routes, "Load1")[1]);
            // "DirectionI" is the column name as stored in the dBase header, which holds at most
            // 11 characters.
            Assert.Equal("1", Column(routes, "DirectionI")[0]);
        }

        [Fact]
        public void ShpPlacesStandbyJobsAndBreaksAlongTheirLeg()
        {
            string dir = Convert(TGISFormat.gfSHP);
            var jobs = GisFiles.ReadShp(Path.Combine(dir, "Jobs.shp"));
            // There is one shape for each of the nine Jobs records checked in the DBF test.
            Assert.Equal(9, jobs.Shapes.Length);
            Assert.Empty(jobs.Shapes[1]);                       // J2's pickup has no coordinates
            // This is J1's pickup, the fifth record.
            Assert.Equal(new[] { 12.52, 55.62 }, jobs.Shapes[4][0]);
            // Drive times 4, 4 and 2 split J1's 0.068-long leg at 40% and 80% of its length.
            double[] standby = jobs.Shapes[5][0], pause = jobs.Shapes[6][0];
            // The last argument makes xUnit round both values to 5 decimal places before comparing
            // them.
            Assert.Equal(12.545172, standby[0], 5);
            Assert.Equal(55.625172, standby[1], 5);
            Assert.Equal(12.56, pause[0], 5);
            Assert.Equal(55.646343, pause[1], 5);

            var routes = GisFiles.ReadShp(Path.Combine(dir, "Routes.shp"));
            // Type 3 is the polyline shape type that TGISWriteSHP uses for objects that are
            // neither points nor polygons.
            Assert.Equal(3, routes.Type);
            // The box is read as MinX, MinY, MaxX, MaxY from byte 36 of the .shp header.
            Assert.Equal(new[] { 12.5, 55.6, 12.56, 55.66 }, routes.Box);
            Assert.Equal(standby, routes.Shapes[2].Last());     // the legs meet where the standby job is
            Assert.Equal(standby, routes.Shapes[3][0]);
            // The .shp file must hold exactly one record per DBF row, so that shapes and
            // attributes stay aligned by position.
            Assert.Equal(GisFiles.ReadDbf(Path.Combine(dir, "Routes.DBF")).Rows.Length, routes.Shapes.Length);
        }

        [Fact]
        public void EveryFormatWritesJobsAndRoutes()
        {
            // The CSV writer's file names are checked without an extension. For the other formats,
            // the attribute text file is read.
            foreach (var (format, jobs, routes) in new[] {
                (TGISFormat.gfMITAB, "Jobs.dat", "Routes.dat"), (TGISFormat.gfMIF, "Jobs.mid", "Routes.mid"),
                (TGISFormat.gfCSV, "Jobs", "Routes"), (TGISFormat.gfKML2, "Jobs.kml", "Routes.kml") })
            {
                string dir = Convert(format);
                string j = File.ReadAllText(Path.Combine(dir, jobs)), r = File.ReadAllText(Path.Combine(dir, routes));
                Assert.True(j.Contains("Crane") && j.Contains("20240302080500000"), format + " jobs");
                Assert.True(r.Contains("Return to depot") && r.Contains("Harbour Road"), format + " routes");
            }
            // gfArray must leave the output folder empty.
            Assert.Empty(Directory.GetFiles(Convert(TGISFormat.gfArray)));
        }

        [Fact]
        public void FromStringWritesTheSameLayers()
        {
            string dir = GisFiles.TempDir();
            // With the first flag false, the input argument "unused" plays no part, and only the
            // routes layer is written.
            new FeXmlConverter().CreateGISFromString(false, true, "unused", File.ReadAllText(Data("plan-output.xml")), dir, TGISFormat.gfDBF);
            Assert.Equal(new[] { "Routes.DBF" }, Directory.GetFiles(dir).Select(Path.GetFileName));
            // The routes layer has the same six legs as the file-based conversion.
            Assert.Equal(6, GisFiles.ReadDbf(Path.Combine(dir, "Routes.DBF")).Rows.Length);
        }

        [Fact]
        public void RouteEndingWithoutLocationAndStopDepotLeavesTheOtherRoutes()
        {
            string dir = GisFiles.TempDir(), output = File.ReadAllText(Data("plan-output.xml"));
            // The first StartDepot element up to the first "<Jobs>" is copied into a second
            // resource period for R2. This relies on StartDepot appearing before Jobs in the
            // sample output.
            string depot = output.Substring(output.IndexOf("<StartDepot"), output.IndexOf("<Jobs>") - output.IndexOf("<StartDepot"));
            File.WriteAllText(Path.Combine(dir, "out.xml"), output.Replace("</ResourcePeriods>", "<ResourcePeriod Id=\"RP2\" ResourceId=\"R2\">" + depot +
                "<Jobs><Job Id=\"J1\" JobType=\"Delivery\"><StartTime>2024-03-02T08:05:00</StartTime></Job><Break Id=\"B2\" Ind=\"0\"><StartTime>2024-03-02T08:05:00</StartTime><ServiceTime>15</ServiceTime></Break></Jobs></ResourcePeriod></ResourcePeriods>"));
            new FeXmlConverter().CreateGIS(true, true, Data("plan-input.xml"), Path.Combine(dir, "out.xml"), dir, TGISFormat.gfSHP, "", "");
            // R2's period has only a delivery and a break, with no stop depot, yet it still adds
            // one route after R1's six.
            Assert.Equal(new[] { "R1", "R1", "R1", "R1", "R1", "R1", "R2" }, Column(GisFiles.ReadDbf(Path.Combine(dir, "Routes.DBF")), "ResourceID"));
        }

        [Fact]
        public void PlanWithoutRoutesWritesItsUnroutedPoints()
        {
            string dir = GisFiles.TempDir(), output = File.ReadAllText(Data("plan-output.xml"));
            // All resource periods are emptied, and both jobs become unassigned.
            string unrouted = output.Substring(0, output.IndexOf("<ResourcePeriods>")) + "<ResourcePeriods /><UnassignedJobs><Job Id=\"J1\" /><Job Id=\"J2\" /></UnassignedJobs></FleetEngineOutput>";
            File.WriteAllText(Path.Combine(dir, "out.xml"), unrouted);
            new FeXmlConverter().CreateGIS(true, false, Data("plan-input.xml"), Path.Combine(dir, "out.xml"), dir, TGISFormat.gfDBF, "", "");
            // Depots come first, then each job twice.
            Assert.Equal(new[] { "D1", "D2", "J1", "J2", "J1", "J2" }, Column(GisFiles.ReadDbf(Path.Combine(dir, "Jobs.DBF")), "ID"));
        }

        [Fact]
        public void BadArgumentsAndPlansAreRefused()
        {
            var converter = new FeXmlConverter();
            string dir = GisFiles.TempDir(), output = File.ReadAllText(Data("plan-output.xml"));
            Assert.Throws<ArgumentException>(() => converter.CreateGIS(true, true, "", Data("plan-output.xml"), dir, TGISFormat.gfDBF));
            Assert.Throws<ArgumentException>(() => converter.CreateGISFromString(true, true, "<x/>", "", dir, TGISFormat.gfDBF));
            // Assert.Throws matches the exact type, so a subclass of Exception thrown for format
            // 99 would fail this check.
            Assert.Throws<Exception>(() => converter.CreateGISFromString(true, true, "<x/>", output, dir, (TGISFormat)99));
            // Renaming the Result element is enough to make the converter report that there is no
            // solution.
            var noResult = Assert.Throws<FEException>(() => converter.CreateGISFromString(false, true, "x", output.Replace("<Result>", "<Other>").Replace("</Result>", "</Other>"), dir, TGISFormat.gfDBF));
            Assert.Equal("Output file does not contain a solution", noResult.Message);
            string noCoordinates = output.Replace("CoordinateInformation>", "Other>");
            File.WriteAllText(Path.Combine(dir, "out.xml"), noCoordinates);
            Assert.Throws<FEException>(() => converter.CreateGIS(false, true, "x", Path.Combine(dir, "out.xml"), dir, TGISFormat.gfDBF));
        }
    }
}
