/*
 * Exercises the shared helper library on its own: the binary memory and wrapped streams, the INI
 * file reader and writer, geodesic and rectangle math, enum bit sets, string formatting, and the
 * polyline merge and polygon checks of the Array writer. Each test stands alone, and only the
 * file-based ones use a temporary directory.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using TeldeRix.Network;
using Xunit;

namespace Tests
{
    public class LibraryTests
    {
        [Fact]
        public void StreamsRoundTripThroughMemoryAndFile()
        {
            var memory = new TRWMemoryStream();
            memory.WriteInt32(-7);
            memory.WriteDouble(2.5);
            memory.WriteUInt16(65000);
            string path = Path.Combine(GisFiles.TempDir(), "block.bin");
            memory.SaveToFile(path);

            var loaded = new TRWMemoryStream();
            loaded.LoadFromFile(path);
            loaded.Position = 0;
            // Size is 4 bytes of Int32, 8 of Double and 2 of UInt16, 14 in all; Position is reset
            // first so the reads start at the beginning.
            Assert.Equal(14, loaded.Size);
            Assert.Equal(-7, loaded.ReadInt32());
            Assert.Equal(2.5, loaded.ReadDouble());
            Assert.Equal(65000, loaded.ReadUInt16());
            // A read past the end is short and raises EReadError.
            Assert.Throws<EReadError>(() => loaded.ReadInt32());
            // A wrapped stream without a position still takes writes.
            var deflate = new System.IO.Compression.DeflateStream(new MemoryStream(), System.IO.Compression.CompressionMode.Compress);
            Assert.Equal(4, new TRWNetStream(deflate, true).Write(new byte[4], 4));
        }

        [Fact]
        public void IniFileKeepsSectionsAndValues()
        {
            string path = Path.Combine(GisFiles.TempDir(), "settings.ini");
            using (var ini = new TINIFile(path))
            {
                ini.WriteString("Server", "Host", "localhost");
                ini.WriteInteger("Server", "Port", 1024);
                ini.WriteBool("Server", "Log", true);
                ini.WriteString("Server", "Site", "Malmö");
            }
            using (var ini = new TINIFile(path))
            {
                // Section and key names are matched without regard to case.
                Assert.Equal("localhost", ini.ReadString("server", "HOST", ""));
                Assert.Equal(1024, ini.ReadInteger("Server", "Port", 0));
                Assert.True(ini.ReadBool("Server", "Log", false));
                Assert.Equal("none", ini.ReadString("Other", "Host", "none"));
                Assert.Equal(80, ini.ReadInteger("Other", "Port", 80));
                Assert.Equal("Malmö", ini.ReadString("Server", "Site", ""));
            }
        }

        [Fact]
        public void GeometryAndUnits()
        {
            Assert.Equal(5, __Global.hypot(3, 4), 12);
            // Miles convert to kilometres by 1.609344, and degrees convert by the Earth radius
            // constant.
            Assert.Equal(1.609344, __Global.DistFactor(TCoordinateUnit.cuMiles));
            Assert.Equal(__Global.cEarthRadius, __Global.DistFactor(TCoordinateUnit.cuDegree));
            // One degree of longitude on the equator.
            double km = __Global.Earthdist1Deg(new TFloatPoint(0, 0), new TFloatPoint(1, 0)) * __Global.cEarthRadius;
            // Earthdist1Deg gives the distance in Earth radii, so multiplying by the radius yields
            // kilometres; 111.32 is checked to two decimals.
            Assert.Equal(111.32, km, 2);
            // A point straight up the y axis has bearing 0, and three collinear points turn by 0
            // radians.
            Assert.Equal(0, __Global.Bearing(new TFloatPoint(0, 0), new TFloatPoint(0, 0.1)), 6);
            Assert.Equal(0, __Global.TurnAngle1Rad(new TFloatPoint(0, 0), new TFloatPoint(0, 0.1), new TFloatPoint(0, 0.2)));
            // cFRneg adds nothing of its own: after two updates the box is exactly (-3,-1)-(2,4),
            // from x values -3 and 2 and y values -1 and 4.
            var box = __Global.cFRneg;
            __Global.MBRupdate(ref box, new TFloatPoint(2, -1));
            __Global.MBRupdate(ref box, new TFloatPoint(-3, 4));
            Assert.Equal(new TFloatRect(-3, -1, 2, 4), box);
            // The first box overlaps on x 1..2 and y 1..4; the second starts at x 5, past the
            // box's right edge at 2.
            Assert.True(__Global.Overlap(box, new TFloatRect(1, 1, 9, 9)));
            Assert.False(__Global.Overlap(box, new TFloatRect(5, 5, 9, 9)));
            // An undefined unit has no factor.
            Assert.ThrowsAny<Exception>(() => __Global.DistFactor(TCoordinateUnit.cuUnknown));
        }

        [Fact]
        public void SetsAndArrays()
        {
            var a = BitSetHelpers.Set<TGISFormat>.FromData(TGISFormat.gfDBF, TGISFormat.gfKML2);
            var b = BitSetHelpers.Set<TGISFormat>.FromData(TGISFormat.gfKML2, TGISFormat.gfMIF);
            // a is {DBF, KML2} and b is {KML2, MIF}; * is intersection, + union and - difference,
            // and the union array lists MIF first rather than in insertion order.
            Assert.Equal(new[] { TGISFormat.gfKML2 }, ((TGISFormat[])(a * b)));
            Assert.Equal(new[] { TGISFormat.gfMIF, TGISFormat.gfDBF, TGISFormat.gfKML2 }, ((TGISFormat[])(a + b)));
            Assert.Equal(new[] { TGISFormat.gfDBF }, ((TGISFormat[])(a - b)));
            Assert.True(BitSetHelpers.Set<TGISFormat>.op_In(TGISFormat.gfDBF, a));
            Assert.True(a + b >= a && a <= a + b && !(a >= a + b));
            // gfDBF and dxf (8) take two bytes; the intersection keeps none of the second.
            var wide = BitSetHelpers.Set<TGISFormat>.FromData(TGISFormat.gfDBF, TGISFormat.dxf);
            Assert.Equal(new[] { TGISFormat.gfDBF, TGISFormat.dxf }, (TGISFormat[])wide);
            Assert.Equal(new[] { TGISFormat.gfDBF }, (TGISFormat[])(wide * a));
            var bytes = new BitSetHelpers.Set<byte>().SetRange(3, 20);
            // SetRange includes both ends, 3 and 20, and Clear returns the set so that Get can be
            // chained.
            Assert.True(bytes.Get(20) && !bytes.Get(21) && !bytes.Clear(20).Get(20));
            var grid = new[,] { { 1, 2 }, { 3, 4 } };
            __Global.SetLength(ref grid, 3);
            // SetLength grows the first dimension to 3 rows, keeping the old rows and zero-filling
            // the new one.
            Assert.Equal(new[,] { { 1, 2 }, { 3, 4 }, { 0, 0 } }, grid);
        }

        [Fact]
        public void StringHelpers()
        {
            // Quoted fields keep their commas, a doubled quote becomes one quote, and the trailing
            // comma yields an empty last field.
            Assert.Equal(new[] { "a,b", "say \"hi\"", "7", "" }, __Global.DelimitedSplit("\"a,b\",\"say \"\"hi\"\"\",7,"));
            Assert.Equal("1.5", __Global.Floattostr2(1.5));
            Assert.Equal(2.25, __Global.Strtofloat2("2.25"));
            Assert.Equal("&lt;a &amp; b&gt;", __Global.XMLEncode("<a & b>"));
            Assert.Equal("bc", __Global.Copy("abcd", 1, 2));
            // DecFormat returns bytes: 12.5 with 2 decimals, right-aligned in a width of 8.
            Assert.Equal("   12.50", Encoding.ASCII.GetString(__Global.DecFormat(8, 2, 12.5), 0, 8));
            Assert.True(__Global.StrToBool("True") && !__Global.StrToBool("False"));
            Assert.Equal(3, __Global.CodePage2LangID(1252));
            Assert.Equal("NEUTRAL", __Global.CodepageToMIFCharset(1252));
            Assert.Equal(1252, __Global.MIFCharsetToCodepage(__Global.CodepageToMIFCharset(1252)));
        }

        [Fact]
        public void PolylineSectionsAreMergedOnlyWhenOptimizing()
        {
            TGISWrite w = TGISWrite.GetGISObject(TGISFormat.Array);
            w.StartHeader(0, TObjectTypes.otPline);
            w.OptimizePLinesSections = true;
            w.AddObject(3, "");
            w.AddSection2(0, 0, 0, 1, 1);
            var stop = new TFloatPointArrayEx { Pnt = new[] { new TFloatPoint(1, 1), new TFloatPoint(1, 1), new TFloatPoint(2, 0) }, Count = 3 };
            w.AddSection(1, ref stop);
            // Switching the mode while a buffered object waits for parts is refused.
            Assert.ThrowsAny<Exception>(() => w.OptimizePLinesSections = false);
            w.AddSection2(2, 5, 5, 6, 6);
            Assert.Equal(2, w.TGA.Rec[0].Coord.Length);
            // Sections 0 and 1 meet at (1,1) and become one part, with the repeated (1,1) kept
            // once; section 2 starts at (5,5), away from (2,0), so it stays a second part.
            Assert.Equal(new[] { new TFloatPoint(0, 0), new TFloatPoint(1, 1), new TFloatPoint(2, 0) }, w.TGA.Rec[0].Coord[0]);
            // With all three sections given, the mode can be switched again.
            w.OptimizePLinesSections = false;
            w.AddObject(2, "");
            w.AddSection2(0, 0, 0, 1, 1);
            w.AddSection2(1, 1, 1, 2, 2);
            // Without optimizing, sections that meet at (1,1) stay two parts.
            Assert.Equal(2, w.TGA.Rec[1].Coord.Length);
        }

        [Fact]
        public void ClosedPolygonIsRefused()
        {
            TGISWrite w = TGISWrite.GetGISObject(TGISFormat.Array);
            w.StartHeader(0, TObjectTypes.Polygons);
            w.AddObject(1, "");
            var ring = new TFloatPointArrayEx { Pnt = new[] { new TFloatPoint(0, 0), new TFloatPoint(1, 0), new TFloatPoint(0, 0) }, Count = 3 };
            // The ring's last point repeats its first, and AddSection refuses it for a polygon
            // layer.
            Assert.ThrowsAny<Exception>(() => w.AddSection(0, ref ring));
        }
    }
}
