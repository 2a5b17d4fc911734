/*
 * Test helpers that create unique temporary folders and read the writers' output back. ReadDbf
 * parses a dBase header and its fixed-width records into trimmed text. ReadShp parses a shapefile,
 * checks the declared lengths against the .shp and .shx sizes and every record offset against the
 * .shx, and throws InvalidDataException on any mismatch.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Tests
{
    /// <summary>Reads back what the GIS writers wrote: dBase tables and shapefiles.</summary>
    public static class GisFiles
    {
        public static string TempDir()
        {
            // The "N" format gives 32 hex digits without hyphens, so each call makes a new folder
            // name.
            string dir = Path.Combine(Path.GetTempPath(), "fe-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Field names and the trimmed text of every record of a dBase (or TAB .dat) file.</summary>
        public static (string[] Names, string[][] Rows) ReadDbf(string path)
        {
            byte[] b = File.ReadAllBytes(path);
            // The header holds a little-endian 32-bit record count at byte 4, and 16-bit header
            // and record lengths at bytes 8 and 10.
            int count = BitConverter.ToInt32(b, 4);
            int headerLength = BitConverter.ToUInt16(b, 8);
            int recordLength = BitConverter.ToUInt16(b, 10);
            var names = new System.Collections.Generic.List<string>();
            var widths = new System.Collections.Generic.List<int>();
            // Field descriptors are 32 bytes each, starting at byte 32 and ending at the
            // terminator byte 13. Each holds an 11-byte name and its width at offset 16.
            for (int p = 32; b[p] != 13; p += 32)
            {
                names.Add(Encoding.ASCII.GetString(b, p, 11).TrimEnd('\0'));
                widths.Add(b[p + 16]);
            }
            // The extra byte is the deletion flag at the start of each record; with widths 10 and
            // 5, the record length must be 16.
            Assert(widths.Sum() + 1 == recordLength, "record length");
            var rows = new string[count][];
            for (int r = 0; r < count; r++)
            {
                // The added 1 skips the record's deletion flag.
                int pos = headerLength + r * recordLength + 1;
                rows[r] = new string[widths.Count];
                for (int f = 0; f < widths.Count; f++)
                {
                    rows[r][f] = Encoding.UTF8.GetString(b, pos, widths[f]).Trim(' ', '\0');
                    pos += widths[f];
                }
            }
            return (names.ToArray(), rows);
        }

        static int BigEndian(byte[] b, int p) => (b[p] << 24) | (b[p + 1] << 16) | (b[p + 2] << 8) | b[p + 3];

        /// <summary>Shape type, bounding box and the points of every record of a .shp file, checked against its .shx.</summary>
        public static (int Type, double[] Box, double[][][] Shapes) ReadShp(string path)
        {
            byte[] b = File.ReadAllBytes(path);
            byte[] x = File.ReadAllBytes(Path.ChangeExtension(path, ".shx"));
            // Byte 24 holds the file length in 16-bit words, so doubling it must give the byte
            // count.
            Assert(BigEndian(b, 0) == 9994 && BigEndian(b, 24) * 2 == b.Length, "shp header");
            Assert(BigEndian(x, 24) * 2 == x.Length, "shx length");
            var box = Enumerable.Range(0, 4).Select(i => BitConverter.ToDouble(b, 36 + 8 * i)).ToArray();
            var shapes = new System.Collections.Generic.List<double[][]>();
            // Records start after the 100-byte header. Each record header holds its number and its
            // content length in words, the length at offset 4.
            for (int pos = 100, n = 0; pos < b.Length; n++)
            {
                // The .shx entry for record n sits at 100 + 8n, and its offset is also counted in
                // words.
                Assert(BigEndian(x, 100 + 8 * n) * 2 == pos, "shx offset");
                int length = BigEndian(b, pos + 4) * 2;
                int c = pos + 8;
                int type = BitConverter.ToInt32(b, c);
                if (type == 1)
                    shapes.Add(new[] { new[] { BitConverter.ToDouble(b, c + 4), BitConverter.ToDouble(b, c + 12) } });
                else if (type == 0)
                    shapes.Add(new double[0][]);
                else
                {
                    // After the 4-byte type and the 32-byte box come the part and point counts,
                    // then one 4-byte start index per part, and then 16 bytes per point. Parts are
                    // flattened into one point list.
                    int parts = BitConverter.ToInt32(b, c + 36), points = BitConverter.ToInt32(b, c + 40);
                    int p0 = c + 44 + 4 * parts;
                    shapes.Add(Enumerable.Range(0, points).Select(i => new[] { BitConverter.ToDouble(b, p0 + 16 * i), BitConverter.ToDouble(b, p0 + 16 * i + 8) }).ToArray());
                }
                pos += 8 + length;
            }
            // The file's shape type is at byte 32 of the .shp header.
            return (BitConverter.ToInt32(b, 32), box, shapes.ToArray());
        }

        static void Assert(bool ok, string what)
        {
            if (!ok) throw new InvalidDataException(what);
        }
    }
}
