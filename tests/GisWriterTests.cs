/*
 * Writes one small point layer and one polyline layer through TGISWrite in each output format,
 * then reads the files or the in-memory table back and checks geometry, bounds and attributes.
 * Each test writes into a fresh temporary directory with WriteLayers, so every expected value
 * traces back to its two points and three line sections.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using TeldeRix.Network;
using Xunit;

namespace Tests
{
    public class GisWriterTests
    {
        /// <summary>Writes a point layer (two points) and a polyline layer (a two-part line and a single line) in one format.</summary>
        static TGISWrite[] WriteLayers(TGISFormat format, string dir)
        {
            // StartHeader takes the count of the fields added after it: 3 here, and 1 for the
            // lines layer.
            TGISWrite points = TGISWrite.GetGISObject(format);
            points.Codepage = Encoding.Default;
            points.FileName = Path.Combine(dir, "points");
            points.StartHeader(3, TObjectTypes.otPoint);
            points.AddField("Name", TGISField.ftString, 10, 0);
            points.AddField("Count", TGISField.ftSigned, 0, 0);
            points.AddField("Value", TGISField.ftDouble, 10, 2);
            // Attributes are one comma-separated row in field order, with quoted strings; Value
            // comes back as 1.50 because its field has 2 decimals.
            points.AddPoint(12.5, 55.25, "\"Depot\",7,1.5");
            points.AddPoint(-3.75, 40.5, "\"Shop\",42,20.25");
            points.Close();

            TGISWrite lines = TGISWrite.GetGISObject(format);
            lines.Codepage = Encoding.Default;
            lines.FileName = Path.Combine(dir, "lines");
            lines.StartHeader(1, TObjectTypes.otPline);
            lines.AddField("Route", TGISField.ftString, 8, 0);
            lines.AddObject(2, "\"R1\"");
            var part = new TFloatPointArrayEx { Pnt = new[] { new TFloatPoint(1, 2), new TFloatPoint(3, 4), new TFloatPoint(5, 2) }, Count = 3 };
            lines.AddSection(0, ref part);
            // A two-point section from (5,2) to (6,1) under index 1; although it starts where
            // section 0 ends, every reader below sees it as a separate part.
            lines.AddSection2(1, 5, 2, 6, 1);
            lines.AddLine(7, 8, 9, 10, "\"R2\"");
            lines.Close();
            return new[] { points, lines };
        }

        [Fact]
        public void DbfHoldsTheAttributesOfEveryRecord()
        {
            string dir = GisFiles.TempDir();
            WriteLayers(TGISFormat.DBF, dir);
            var (names, rows) = GisFiles.ReadDbf(Path.Combine(dir, "points.DBF"));
            Assert.Equal(new[] { "Name", "Count", "Value" }, names);
            Assert.Equal(new[] { "Depot", "7", "1.50" }, rows[0]);
            Assert.Equal(new[] { "Shop", "42", "20.25" }, rows[1]);
            Assert.Equal(new[] { new[] { "R1" }, new[] { "R2" } }, GisFiles.ReadDbf(Path.Combine(dir, "lines.DBF")).Rows);
        }

        [Fact]
        public void ShpHoldsPointsPolylinesBoundsAndAttributes()
        {
            string dir = GisFiles.TempDir();
            WriteLayers(TGISFormat.SHP, dir);
            var points = GisFiles.ReadShp(Path.Combine(dir, "points.shp"));
            // Shape type 1 is Point and 3 is PolyLine in the shapefile format.
            Assert.Equal(1, points.Type);
            Assert.Equal(new[] { -3.75, 40.5, 12.5, 55.25 }, points.Box);
            Assert.Equal(new[] { 12.5, 55.25 }, points.Shapes[0][0]);
            var lines = GisFiles.ReadShp(Path.Combine(dir, "lines.shp"));
            Assert.Equal(3, lines.Type);
            // Box order is xmin, ymin, xmax, ymax; over the seven line vertices the lowest y is 1,
            // from (6,1), and the top corner (9,10) comes from R2.
            Assert.Equal(new[] { 1.0, 1, 9, 10 }, lines.Box);
            // R1's parts are flattened back to back, so (5,2) appears twice: it ends part one and
            // starts part two.
            Assert.Equal(new[] { 1.0, 2, 3, 4, 5, 2, 5, 2, 6, 1 }, lines.Shapes[0].SelectMany(p => p));
            Assert.Equal(new[] { 7.0, 8, 9, 10 }, lines.Shapes[1].SelectMany(p => p));
            Assert.Equal("Shop", GisFiles.ReadDbf(Path.Combine(dir, "points.DBF")).Rows[1][0]);
            Assert.Contains("WGS_1984", File.ReadAllText(Path.Combine(dir, "points.prj")));
        }

        [Fact]
        public void MitabWritesTheTabFileSet()
        {
            string dir = GisFiles.TempDir();
            Assert.True(TGISWrite.MITAB_supported());
            // GetGISObject chooses the writer class from the format.
            Assert.IsType<TGISWriteMITAB>(WriteLayers(TGISFormat.MITAB, dir)[0]);
            foreach (string ext in new[] { ".tab", ".dat", ".map", ".id" })
                Assert.True(File.Exists(Path.Combine(dir, "points" + ext)), ext);
            var (names, rows) = GisFiles.ReadDbf(Path.Combine(dir, "points.dat"));
            Assert.Equal(new[] { "Name", "Count", "Value" }, names);
            Assert.Equal("Shop", rows[1][0]);
            Assert.Equal(2, GisFiles.ReadDbf(Path.Combine(dir, "lines.dat")).Rows.Length);
        }

        [Fact]
        public void ArrayKeepsRecordsInMemory()
        {
            // TGA is the in-memory table that the Array writer fills; index 1 is the lines layer.
            TGISArray tga = WriteLayers(TGISFormat.Array, GisFiles.TempDir())[1].TGA;
            Assert.Equal(2, tga.RecCount);
            Assert.Equal("Route", tga.Field[0].Name);
            Assert.Equal(new object[] { "R1" }, tga.Rec[0].Attr);
            Assert.Equal(2, tga.Rec[0].Coord.Length);
            Assert.Equal(new TFloatPoint(6, 1), tga.Rec[0].Coord[1][1]);
            Assert.Equal(new TFloatRect(1, 1, 9, 10), tga.MBR);
        }

        /// <summary>The text formats: their hidden literal text is not in this build, their data is.</summary>
        [Theory]
        [InlineData(TGISFormat.gfMIF, ".mif", "12.5 55.25")]
        [InlineData(TGISFormat.CSV, "", "\"Shop\",42,20.25")]
        [InlineData(TGISFormat.KML2, ".kml", "-3.75,40.5")]
        public void TextFormatsCarryTheData(TGISFormat format, string ext, string expected)
        {
            string dir = GisFiles.TempDir();
            WriteLayers(format, dir);
            string text = File.ReadAllText(Path.Combine(dir, "points" + ext));
            Assert.Contains(expected, text);
            // (?s) lets .* cross line breaks, so the column header, the Data marker and the first
            // point must appear in that order.
            if (format == TGISFormat.gfMIF)
                Assert.Matches(@"(?s)Columns 3.*Data.*Point 12\.5 55\.25", text);
            // R1's (6,1) vertex is space-separated in MIF and comma-separated in KML; CSV is
            // checked by R2's attribute instead.
            Assert.Contains(format == TGISFormat.gfMIF ? "6 1" : format == TGISFormat.CSV ? "R2" : "6,1", File.ReadAllText(Path.Combine(dir, "lines" + ext)));
        }
    }
}
