/*
 * Writes point, polyline and region features to a MapInfo TAB dataset through MiApi calls.
 * StartHeader creates the dataset from FileName + ".tab" and keeps its handle in NativeHandle.
 * AddField declares each column on that handle, so fields must be added before any feature is
 * written. Each point, or each object with its sections, is built in FFeature, gets its attribute
 * values from the delimited Attrib text, and is written and destroyed once its last part has
 * arrived. Close releases the handle, and Drop deletes the .tab, .dat, .map and .id files.
 */
using System;
using System.IO;
using telderix.mitab;

namespace TeldeRix.Network
{
	/// <summary>
	/// Writes MapInfo TAB files (.tab .dat .map .id) through the mitab library; the dataset handle
	/// is kept in NativeHandle from StartHeader to Close.
	/// </summary>
	public class TGISWriteMITAB : TGISWrite
	{
		/// <summary>
		/// Feature being built between WriteObject and the WriteSection call that completes it;
		/// WriteFeature resets it to IntPtr.Zero after a successful write.
		/// </summary>
		private IntPtr FFeature;

		/// <summary>
		/// Stand-in: the encoded text this decoder would give has no data in this build, so it
		/// returns an empty string.
		/// </summary>
		internal static string DecodeString(string Text, long Extra, int Mix, int Seed)
		{
			return "";
		}

		internal static string ReadLineFrom<T0>(T0 Reader, char Key1, int Key2) where T0 : StreamReader
		{
			return Reader.ReadLine();
		}

		internal static long GetFilePosition<T0>(T0 Stream, int Key1, int Key2) where T0 : FileStream
		{
			return Stream.Position;
		}

		/// <summary>
		/// Any TGISField value without its own case, gfDateTime among them, becomes a character
		/// column; AddField then chooses its width.
		/// </summary>
		private static int FieldType(TGISField Field)
		{
			switch (Field)
			{
				case TGISField.gfInteger: return MiApi.TABFT_Integer;
				case TGISField.gfSmallInt: return MiApi.TABFT_SmallInt;
				case TGISField.gfDecimal: return MiApi.TABFT_Decimal;
				case TGISField.gfFloat: return MiApi.TABFT_Float;
				case TGISField.gfDate: return MiApi.TABFT_Date;
				case TGISField.gfLogical: return MiApi.TABFT_Logical;
				// Date-times and times arrive as compact digit texts and are kept as such.
				default: return MiApi.TABFT_Char;
			}
		}

		/// <summary>
		/// FSL is filled by the base class's DelimitedSplit, and only indexes below both FNumFields
		/// and the split count are set. With FNumFields 3 and two values, fields 0 and 1 are set
		/// and field 2 stays unset; any extra values are dropped.
		/// </summary>
		private void SetFields(string Attrib)
		{
			FSL = __Global.DelimitedSplit(Attrib);
			for (int i = 0; i < FNumFields && i < FSL.Count; i++)
			{
				MiApi.mitab_c_set_field(FFeature, i, FSL[i]);
			}
		}

		/// <summary>
		/// The feature is destroyed and counted in FWrittenRecords only after the write reports
		/// success.
		/// </summary>
		private void WriteFeature()
		{
			if (MiApi.mitab_c_write_feature(NativeHandle, FFeature) == 0)
			{
				throw new EWriteError("TGISWriteMITAB: feature not written to " + FileName);
			}
			MiApi.mitab_c_destroy_feature(FFeature);
			FFeature = IntPtr.Zero;
			FWrittenRecords++;
		}

		/// <summary>
		/// Fopen is cleared on failure, so Close skips mitab_c_close and never receives a zero
		/// handle.
		/// </summary>
		public override void StartHeader(int NumFields, TObjectTypes ObjectTypes)
		{
			base.StartHeader(NumFields, ObjectTypes);
			NativeHandle = MiApi.mitab_c_create(FileName + ".tab", "tab", CoordSys, 0, 0, 0, 0);
			if (NativeHandle == IntPtr.Zero)
			{
				Fopen = false;
				throw new EWriteError("TGISWriteMITAB: cannot create " + FileName + ".tab");
			}
		}

		public override void AddField(string FieldName, TGISField Field, byte Width, byte decimals)
		{
			base.AddField(FieldName, Field, Width, decimals);
			int type = FieldType(Field);
			// Character fields need a width; the compact date-time text has 17 digits.
			if (Width == 0 && type == MiApi.TABFT_Char)
			{
				Width = Field == TGISField.gfDateTime ? (byte)17 : (byte)__Global.cMaxWidth;
			}
			// The width passed here is the adjusted one, and the indexed and unique flags are
			// always 0.
			MiApi.mitab_c_add_field(NativeHandle, FieldName, type, Width, decimals, 0, 0);
		}

		/// <summary>
		/// A point is written at once as part 0 with a single vertex.
		/// </summary>
		public override void AddPoint(double X, double Y, string Attrib)
		{
			FFeature = MiApi.mitab_c_create_feature(NativeHandle, MiApi.TABFC_Point);
			MiApi.mitab_c_set_points(FFeature, 0, 1, new double[] { X }, new double[] { Y });
			SetFields(Attrib);
			WriteFeature();
		}

		/// <summary>
		/// Regions are used for Polygons and polylines for every other object type. Attributes are
		/// set before any geometry, and an object with zero parts is written at once without
		/// points; otherwise the WriteSection call that reaches FNumParts writes it.
		/// </summary>
		protected override void WriteObject(int NumParts, string Attrib)
		{
			base.WriteObject(NumParts, Attrib);
			FFeature = MiApi.mitab_c_create_feature(NativeHandle, FObjectTypes == TObjectTypes.Polygons ? MiApi.TABFC_Region : MiApi.TABFC_Polyline);
			SetFields(Attrib);
			if (NumParts == 0)
			{
				WriteFeature();
			}
		}

		/// <summary>
		/// The part index FWrittenParts - 1 relies on the base call having already counted this
		/// section. With three parts, the sections fill parts 0, 1 and 2, and the third call writes
		/// the feature.
		/// </summary>
		protected override void WriteSection(int Index, ref TFloatPointArrayEx Segments)
		{
			base.WriteSection(Index, ref Segments);
			double[] x = new double[Segments.Count];
			double[] y = new double[Segments.Count];
			for (int i = 0; i < Segments.Count; i++)
			{
				x[i] = Segments.Pnt[i].x;
				y[i] = Segments.Pnt[i].y;
			}
			MiApi.mitab_c_set_points(FFeature, FWrittenParts - 1, Segments.Count, x, y);
			if (FWrittenParts == FNumParts)
			{
				WriteFeature();
			}
		}

		public override void Close()
		{
			base.Close();
			if (Fopen)
			{
				MiApi.mitab_c_close(NativeHandle);
				NativeHandle = IntPtr.Zero;
				Fopen = false;
			}
		}

		public override void Drop()
		{
			base.Drop();
			// All four files of the TAB set are removed after base.Drop.
			foreach (string ext in new string[] { ".tab", ".dat", ".map", ".id" })
			{
				__Global.DeleteFile(FileName + ext);
			}
		}
	}
}
