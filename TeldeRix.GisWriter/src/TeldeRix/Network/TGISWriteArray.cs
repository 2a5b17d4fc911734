/*
 * Collects everything written through the TGISWrite calls into an in-memory TGISArray rather than
 * a file. StartHeader must run first, because it sizes the field table and empties the records.
 * Each object begins with NewRecord, which appends a record and resets the part cursor FIndex.
 * Each later StorePart fills the next coordinate part of that newest record and widens the shared
 * bounding rectangle MBR.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace TeldeRix.Network
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TGISWriteArray : TGISWrite
	{
		/// <summary>
		/// Index of the next coordinate part slot to fill in the newest record; each new record
		/// resets it to 0.
		/// </summary>
		private int FIndex;

		public TGISWriteArray()
		{
			base.TGA = new TGISArray();
		}

		public override void AddField(string FieldName, TGISField Field, byte Width, byte decimals)
		{
			checked
			{
				base.AddField(FieldName, Field, Width, decimals);
				// Uses FWrittenFields as the base call leaves it, so the slot filled is the one
				// for the field it just counted.
				base.TGA.Field[FWrittenFields - 1].FieldType = Field;
				base.TGA.Field[FWrittenFields - 1].Width = Width;
				base.TGA.Field[FWrittenFields - 1].decimals = decimals;
				base.TGA.Field[FWrittenFields - 1].Name = FieldName;
			}
		}

		public override void StartHeader(int NumFields, TObjectTypes ObjectTypes)
		{
			base.StartHeader(NumFields, ObjectTypes);
			base.TGA.OT = ObjectTypes;
			base.TGA.Field = new TFieldInfo[NumFields];
			base.TGA.Rec = new TRec[0];
			base.TGA.RecCount = 0;
			base.TGA.MBR = __Global.cFRneg;
		}

		/// <summary>
		/// Adds a record with the split attribute values and room for NumParts coordinate parts.
		/// </summary>
		private void NewRecord(int NumParts, string Attrib)
		{
			checked
			{
				// Grows the record array by one for each record; checked arithmetic throws
				// OverflowException if the count would pass int.MaxValue.
				__Global.SetLength(ref base.TGA.Rec, base.TGA.RecCount + 1);
				base.TGA.Rec[base.TGA.RecCount].Attr = __Global.DelimitedSplit(Attrib).ToArray();
				// Each part stays null until StorePart fills it, and at most NumParts parts fit
				// before the index runs past the array.
				base.TGA.Rec[base.TGA.RecCount].Coord = new TFloatPoint[NumParts][];
				base.TGA.RecCount++;
				FWrittenRecords++;
				FIndex = 0;
			}
		}

		private void StorePart(TFloatPoint[] Points)
		{
			base.TGA.Rec[base.TGA.RecCount - 1].Coord[FIndex++] = Points;
			foreach (TFloatPoint p in Points)
			{
				__Global.MBRupdate(ref base.TGA.MBR, p);
			}
		}

		public override void AddPoint(double X, double Y, string Attrib)
		{
			NewRecord(1, Attrib);
			StorePart(new TFloatPoint[] { new TFloatPoint(X, Y) });
		}

		protected override void WriteObject(int NumParts, string Attrib)
		{
			base.WriteObject(NumParts, Attrib);
			NewRecord(NumParts, Attrib);
		}

		protected override void WriteSection(int Index, ref TFloatPointArrayEx Segments)
		{
			base.WriteSection(Index, ref Segments);
			TFloatPoint[] points = new TFloatPoint[Segments.Count];
			// Copies only the first Count points, so a Count of 3 gives a three-point part however
			// long Pnt is.
			Array.Copy(Segments.Pnt, points, Segments.Count);
			StorePart(points);
		}

		public override void Close()
		{
			base.Close();
		}

		public override void Drop()
		{
			base.Drop();
			base.TGA.Clear();
		}

		static TGISWriteArray()
		{
			TRWMemoryStream.InitializeResolver();
		}

		internal static void TruncateStream<T0>(T0 stream, long length, char key1, short key2) where T0 : Stream
		{
			stream.SetLength(length);
		}

		internal static void FlushFile<T0>(T0 file, char key1, char key2) where T0 : FileStream
		{
			file.Flush();
		}

		internal static long DoubleToLong(double value, char key1, char key2)
		{
			// Rounds to the nearest value with ties going to even, so 2.5 gives 2 and 3.5 gives 4;
			// it throws OverflowException outside the long range.
			return Convert.ToInt64(value);
		}

		internal static int GetMonth(ref DateTime date, short key1, short key2)
		{
			return date.Month;
		}

		internal static int ReadChunk<T0>(T0 stream, byte[] buffer, int offset, int count, short key1, char key2) where T0 : Stream
		{
			return stream.Read(buffer, offset, count);
		}

		internal static bool HasMetricUnits<T0>(T0 region, short key1, int key2) where T0 : RegionInfo
		{
			return region.IsMetric;
		}
	}
}
