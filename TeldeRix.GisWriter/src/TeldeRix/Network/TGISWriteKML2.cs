/*
 * Writes GIS objects as placemarks to a text file named FileName plus ".kml". StartHeader creates
 * the writer and writes header text chosen by object type. For lines and regions, WriteObject
 * opens a placemark, adds style text from the pen or brush colour and the attribute block, then
 * WriteSection writes each part's coordinates through WriteSegments. AddPoint does the same for a
 * point in a single call. Every method writes through the shared FOutput writer, and
 * FWrittenRecords numbers the placemarks, so the needed order is StartHeader, then objects with
 * their sections or points, then Close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using TeldeRix.Kernel;

namespace TeldeRix.Network
{
	/// <summary>
	/// write GIS files in KML-ASCII format
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class TGISWriteKML2 : TGISWrite
    {
		/// <summary>
		/// Shared output state for every method; its Writer is created in StartHeader and disposed
		/// in Close.
		/// </summary>
		private TRWStream.StreamState FOutput = new TRWStream.StreamState();

		public TGISWriteKML2()
		{
		}

		/// <summary>
		/// Casts both arguments to string and compares them with string.Equals, which is ordinal
		/// and gives true for two nulls; key1 and key2 do not affect the result, and a non-string
		/// argument makes the cast throw InvalidCastException.
		/// </summary>
		internal static bool IsEqualStrings<T0, T1>(T0 first, T1 second, int key1, int key2) where T0 : class where T1 : class
		{
			return string.Equals((string)(object)first, (string)(object)second);
		}

		/// <summary>
		/// Read one line from the header Attrib and write the attribs
		/// </summary>
		/// <param name="Attrib"></param>
		private void WriteHeaderAttrib( ref string Attrib)
		{
			List<string> AttribList;
			string Attrib_value;
			string FieldName;
			int i;
			TGISField fieldtype;

			// read 1 line with multiple Attribs
			AttribList = __Global.DelimitedSplit(Attrib);
			// The counter goes up even when there are no fields, so placemark numbering still
			// advances: for the first object the name is FWrittenRecords + 1 = 1, and this line
			// then brings the counter to 1.
			++FWrittenRecords;		// Row #

			// With no declared fields, nothing at all is written for the attributes, not even the
			// surrounding text.
			if (FNumFields > 0)
			{
				FOutput.Writer.WriteEncoded(TGISWriteMITAB.DecodeString(null, 7L, 0, 664097248));
				FOutput.Writer.WriteRecord(BitSetHelpers.StringLookup.ResolveCachedString(4, 510638542, typeof(TTimeStampFormat)));

				// FFieldInfo is indexed from 1 while AttribList is indexed from 0, hence i - 1;
				// values missing at the end become empty, e.g. 3 fields with only 2 split values
				// write "" for the third.
				for (i = 1; i <= FNumFields; i++)
				{
					// save the Name
					if (i <= AttribList.Count)
						Attrib_value = AttribList[i - 1];
					else
						Attrib_value = "";

					// get the name and type to write compatible values
					FieldName = this.FFieldInfo[i].Name;
					fieldtype = FFieldInfo[i].FieldType;

					// Date and time types are written as fixed-width slices of the raw value with
					// separator text between them, and any other type is XML-encoded whole.
					switch (fieldtype)
					{
						case TGISField.gfDate:
							// Only an 8-character value is split, at offsets 0 (4 chars), 4 (2)
							// and 6 (2), so "ABCDEFGH" gives "ABCD", "EF", "GH"; null or any other
							// length writes a fixed text after the field name instead.
							if (Attrib_value != null && Attrib_value.Length == 8)
								FOutput.Writer.WriteRecord(FieldName + TGISWriteSHP.DecodeString(12, 2, null, 944530212)
									+ __Global.Copy(Attrib_value, 0, 4) + StringTable.DecodeString(null, 8, 1670735215)
									+ __Global.Copy(Attrib_value, 4, 2) + StringTable.DecodeString(null, 4, 1670735203)
									+ __Global.Copy(Attrib_value, 6, 2) + TGISWriteMITAB.DecodeString(null, 0L, 3, 664097267));
							else
								FOutput.Writer.WriteRecord(FieldName + TGISWriteGML2.DecryptString(11, 5, 0L, 1603585472));
							break;
						case TGISField.gfBoolean:
							// StrToBool picks between two fixed suffixes, so the raw text of a
							// boolean value is never written.
							if (__Global.StrToBool(Attrib_value))
								FOutput.Writer.WriteRecord(FieldName + BitSetHelpers.StringLookup.ResolveCachedString(6, 510638528, typeof(TDistanceUnit)));
							else
								FOutput.Writer.WriteRecord(FieldName + TRWBufferedStream.DecodeString(null, 7, 2024578126, 6L));
							break;
						case TGISField.gfTime:
							// Only a 9-character value is split, as 2+2+2+3 characters at offsets
							// 0, 2, 4 and 6; anything else falls back to fixed text.
							if (Attrib_value != null && Attrib_value.Length == 9)
								FOutput.Writer.WriteRecord(FieldName + TGISWriteSHP.DecodeString(4, 7, null, 944530209)
									+ __Global.Copy(Attrib_value, 0, 2) + TGISWriteMITAB.DecodeString(null, 13L, 8, 664097471)
									+ __Global.Copy(Attrib_value, 2, 2) + TGISWriteMITAB.DecodeString(null, 8L, 3, 664097460)
									+ __Global.Copy(Attrib_value, 4, 2) + TGISWriteMITAB.DecodeString(null, 6L, 4, 664096978)
									+ __Global.Copy(Attrib_value, 6, 3) + TGISWriteMITAB.DecodeString(null, 0L, 4, 664097268));
							else
								FOutput.Writer.WriteRecord(FieldName + TGISWriteGML2.DecryptString(1, 3, 12L, 1603585478));
							break;
						case TGISField.gfDateTime:
							// Only a 17-character value is split, as 4+2+2+2+2+2+3 = 17 characters
							// at offsets 0, 4, 6, 8, 10, 12 and 14; a null or differently sized
							// value writes fixed text.
							if (Attrib_value != null && Attrib_value.Length == 17)
								FOutput.Writer.WriteRecord(FieldName + TGISWriteSHP.DecodeString(7, 4, null, 944530210)
									+ __Global.Copy(Attrib_value, 0, 4) + StringTable.DecodeString(null, 1, 1670735206)
									+ __Global.Copy(Attrib_value, 4, 2) + StringTable.DecodeString(null, 8, 1670735215)
									+ __Global.Copy(Attrib_value, 6, 2) + StringTable.DecodeString(null, 1, 1670735214)
									+ __Global.Copy(Attrib_value, 8, 2) + TGISWriteMITAB.DecodeString(null, 7L, 2, 664097461)
									+ __Global.Copy(Attrib_value, 10, 2) + TGISWriteMITAB.DecodeString(null, 14L, 0, 664097463)
									+ __Global.Copy(Attrib_value, 12, 2) + TGISWriteMITAB.DecodeString(null, 14L, 8, 664096990)
									+ __Global.Copy(Attrib_value, 14, 3) + TGISWriteMITAB.DecodeString(null, 10L, 6, 664097270));
							else
								FOutput.Writer.WriteRecord(FieldName + TGISWriteGML2.DecryptString(12, 3, 11L, 1603585478));
							break;
						default:
							// Character fields and all remaining types differ only in the text
							// around the value; both pass it through XMLEncode, unlike the slice
							// branches above, which copy characters unencoded.
							if (fieldtype == TGISField.gfChar)
								FOutput.Writer.WriteRecord(FieldName + TGISWriteSHP.DecodeString(12, 2, null, 944530212)
									+ __Global.XMLEncode(Attrib_value) + TGISWriteMITAB.DecodeString(null, 13L, 0, 664097264));
							else
								FOutput.Writer.WriteRecord(FieldName + TGISWriteSHP.DecodeString(13, 2, null, 944530212)
									+ __Global.XMLEncode(Attrib_value) + TGISWriteMITAB.DecodeString(null, 4L, 6, 664097270));
							break;
					}
				}	// for Fields

				// The closing text for the attribute block is written inside the FNumFields check,
				// so it always pairs with the opening text written above.
				FOutput.Writer.WriteEncoded(BitSetHelpers.StringLookup.ResolveCachedString(5, 510638576, typeof(telderix.mitab._mitab_c_get_field_name_delegate)));
				FOutput.Writer.WriteEncoded(TRWBufferedStream.DecodeString(null, 1, 2024578118, 0L));
			}	// Fields > 0
		}


        /// <summary>
        /// write one object
		/// - set new line width and color
		/// - number of parts
		/// </summary>
        protected override void WriteObject(int NumParts, string Attrib)
        {
			// The base class handles its own bookkeeping for the object before any placemark text
			// is written here.
			base.WriteObject(NumParts, Attrib);
			// The placemark name is the number of this row, which WriteHeaderAttrib counts below.
			FOutput.Writer.WriteEncoded("<Placemark>");

			// text header
			FOutput.Writer.WriteEncoded("<name>" + __Global.IntToStr(FWrittenRecords + 1) + "</name>");

			// set line properties
			if (FObjectTypes == TObjectTypes.otPline)
			{
				// Style text, with the colour as 6 hex digits from IntToHex, is written only when
				// the pen colour differs from the default; a default pen gets a single fixed line
				// instead.
				if (this.Pen.Color != __Global.PenDefault.Color)
				{
					FOutput.Writer.WriteEncoded(TRWBufferedStream.DecodeString(null, 2, 2024578095, 9L));
					FOutput.Writer.WriteEncoded(TGISWriteSHP.DecodeString(NumParts, 2, Attrib, 944530390));
					FOutput.Writer.WriteEncoded(StringTable.DecodeString(null, 4, 1670735144) + __Global.IntToHex(Pen.Color, 6)
						+ Resources.TextLogWriter.DecodeString(7, null, 1841692729, 2L));
					FOutput.Writer.WriteEncoded(TGISWriteSHP.DecodeString(14, 5, Attrib, 944530315));
					FOutput.Writer.WriteEncoded(StringTable.DecodeString(null, 0, 1670735310));
					FOutput.Writer.WriteEncoded(TGISWriteGML2.DecryptString(3, 0, 11L, 1603585546));
				}
				else
					FOutput.Writer.WriteEncoded(TRWBufferedStream.DecodeString(null, 2, 2024578065, 10L));
			}
			// polygon properties
			else if (FObjectTypes == TObjectTypes.otRegion)
			{
				// As for lines, only a fill colour that differs from the default brush's fg_color
				// gets the longer style block with the colour in 6 hex digits; otherwise one fixed
				// line is written.
				if (this.Brush.fg_color != __Global.BrushDefault.fg_color)
				{
					FOutput.Writer.WriteEncoded(TRWBufferedStream.DecodeString(null, 6, 2024578091, 8L));
					FOutput.Writer.WriteEncoded(TGISWriteSHP.DecodeString(NumParts, 0, null, 944530388));
					FOutput.Writer.WriteEncoded(TGISWriteSHP.DecodeString(NumParts, 2, null, 944530321));
					FOutput.Writer.WriteEncoded(StringTable.DecodeString(null, 7, 1670735246));
					FOutput.Writer.WriteEncoded(StringTable.DecodeString(null, 8, 1670735302));
					FOutput.Writer.WriteEncoded(Resources.TextLogWriter.DecodeString(8, null, 1841692681, 9L));
					FOutput.Writer.WriteEncoded(TGISWriteMITAB.DecodeString(null, 4L, 0, 664097246) + __Global.IntToHex(Brush.fg_color, 6)
						+ Resources.TextLogWriter.DecodeString(4, null, 1841692730, 7L));
					FOutput.Writer.WriteEncoded(Resources.TextLogWriter.DecodeString(0, null, 1841693153, 0L));
					FOutput.Writer.WriteEncoded(TGISWriteMITAB.DecodeString(null, 12L, 3, 664097193));
					FOutput.Writer.WriteEncoded(TGISWriteGML2.DecryptString(NumParts, 3, 11L, 1603585545));
				}
				else
					FOutput.Writer.WriteEncoded(TGISWriteGML2.DecryptString(11, 0, 13L, 1603585701));
			}

			// Attributes come after the style and after the name, so the name used FWrittenRecords
			// + 1 before this call increments the counter.
			WriteHeaderAttrib(ref Attrib);

			// The text that opens the geometry depends on the object type, and only when parts are
			// announced; objects with no parts, or of other types, get one alternative fixed text.
			if (NumParts > 0)
			{
				if (FObjectTypes == TObjectTypes.otPline)
					FOutput.Writer.WriteEncoded(TRWBufferedStream.DecodeString(null, 0, 2024578372, 15L));
				else if (FObjectTypes == TObjectTypes.otRegion)
					FOutput.Writer.WriteEncoded(TRWBufferedStream.DecodeString(null, 5, 2024578369, 0L));
				else
					FOutput.Writer.WriteEncoded(Resources.TextLogWriter.DecodeString(8, null, 1841693126, 2L));
			}
			else
				FOutput.Writer.WriteEncoded(Resources.TextLogWriter.DecodeString(8, null, 1841693126, 2L));

			// Reset for every object, so the first region part of this object does not write the
			// extra text meant to follow an earlier polygon.
			IsPolygonOpen = false;
        }


        /// <summary>
        /// write one open/closed part of the geometry
        /// </summary>
        /// <param name="Index"></param>
        /// <param name="Segments"></param>
		protected override void WriteSection(int Index, ref TFloatPointArrayEx Segments)
        {
			base.WriteSection(Index, ref Segments);

			// Each line part gets its own surrounding text with its coordinates in between, so
			// parts are written one after another inside the same placemark.
			if (this.FObjectTypes == TObjectTypes.otPline)
			{
				FOutput.Writer.WriteEncoded(Resources.TextLogWriter.DecodeString(2, null, 1841693151, 13L));
				WriteSegments(Segments);
				FOutput.Writer.WriteEncoded(BitSetHelpers.StringLookup.ResolveCachedString(7, 510638758, typeof(telderix.mitab._mitab_c_get_mif_coordsys_delegate)));
			}
			else
			{
				// Region parts with Index above 0 get one prefix; a part with Index 0 or less
				// starts a new polygon and sets IsPolygonOpen.
				if (Index > 0)
					FOutput.Writer.WriteEncoded(StringTable.DecodeString(null, 6, 1670734873));
				else
				{
					// Extra text is written first only if a polygon was already started for this
					// object, i.e. a second part with Index 0 after the reset in WriteObject.
					if (IsPolygonOpen)
						FOutput.Writer.WriteEncoded(TGISWriteGML2.DecryptString(Index, 1, 2L, 1603585683));
					FOutput.Writer.WriteEncoded(Resources.TextLogWriter.DecodeString(2, null, 1841693108, 9L));
					IsPolygonOpen = true;
					FOutput.Writer.WriteEncoded(TGISWriteMITAB.DecodeString(null, 2L, 0, 664097113));
				}

				FOutput.Writer.WriteEncoded(TGISWriteGML2.DecryptString(1, 0, 8L, 1603585765));
				WriteSegments(Segments);
				FOutput.Writer.WriteEncoded(TGISWriteMITAB.DecodeString(null, 11L, 5, 664097064));

				// The text after the coordinates also depends on whether this was an Index 0 part
				// or a later one.
				if (Index <= 0)
					FOutput.Writer.WriteEncoded(TGISWriteGML2.DecryptString(Index, 4, 5L, 1603585778));
				else
					FOutput.Writer.WriteEncoded(BitSetHelpers.StringLookup.ResolveCachedString(1, 510638800, typeof(telderix.mitab.mitab_c_get_field_as_double_delegate)));
			}

			// The object's trailing text is written only when FWrittenParts equals FNumParts after
			// this part, so the last announced section finishes the placemark.
			if (FWrittenParts == FNumParts)
			{
				if (this.FObjectTypes == TObjectTypes.otPline)
					FOutput.Writer.WriteEncoded(TGISWriteSHP.DecodeString(13, 7, null, 944529973));
				else
				{
					FOutput.Writer.WriteEncoded(TGISWriteGML2.DecryptString(Index, 1, 15L, 1603585683));
					FOutput.Writer.WriteEncoded(TGISWriteSHP.DecodeString(Index, 8, null, 944529978));
				}
				FOutput.Writer.WriteEncoded(Resources.TextLogWriter.DecodeString(8, null, 1841693126, 0L));
			}
        }


        /// <summary>
        /// write one point as a placemark
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <param name="Attrib"></param>
        public override void AddPoint(double X, double Y, string Attrib)
        {
			// Points are written only when the layer type is otPoint; for other types the call
			// writes nothing.
			if (this.FObjectTypes == TObjectTypes.otPoint)
			{
				FOutput.Writer.WriteEncoded("<Placemark>");
				// As in WriteObject, the name is this row's number, counted by WriteHeaderAttrib.
				FOutput.Writer.WriteEncoded("<name>" + __Global.IntToStr(FWrittenRecords + 1) + "</name>");

				// Unlike WriteObject, no style text is written here: the attributes directly
				// follow the name, then the coordinate block.
				this.WriteHeaderAttrib(ref Attrib);
				FOutput.Writer.WriteEncoded(BitSetHelpers.StringLookup.ResolveCachedString(5, 510638874, typeof(telderix.mitab.Justification)));

				FOutput.Writer.WriteEncoded(TRWBufferedStream.DecodeString(null, 5, 2024577600, 12L));
				// The point is written as X, a comma, then Y, each formatted by Floattostr2,
				// between fixed texts.
				FOutput.Writer.WriteEncoded(TGISWriteMITAB.DecodeString(null, 9L, 3, 664097086) + __Global.Floattostr2(X) + ","
					+ __Global.Floattostr2(Y) + TGISWriteMITAB.DecodeString(null, 12L, 7, 664097034));
				FOutput.Writer.WriteEncoded(Resources.TextLogWriter.DecodeString(5, null, 1841693015, 5L));
				FOutput.Writer.WriteEncoded(Resources.TextLogWriter.DecodeString(7, null, 1841693129, 13L));
			}
		}


        /// <summary>
        /// write the document end and close the file
        /// </summary>
        public override void Close()
        {
			// The base class closes first; the trailing text and disposal happen only while Fopen
			// is set, and clearing it afterwards makes a repeated Close write nothing.
			base.Close();
			if (this.Fopen)
			{
				FOutput.Writer.WriteEncoded(BitSetHelpers.StringLookup.ResolveCachedString(5, 510638904, typeof(EWriteError)));
				FOutput.Writer.WriteEncoded(TRWBufferedStream.DecodeString(null, 0, 2024577631, 8L));

				if (FOutput.Writer != null)
					FOutput.Writer.Dispose();

				this.Fopen = false;
			}
		}


		/// <summary>
		/// delete the file from disk
		/// </summary>
		public override void Drop()
		{
			base.Drop();
			// Deletes the same path that StartHeader opened, FileName plus ".kml".
			__Global.DeleteFile(this.FileName + ".kml");
		}


        /// <summary>
        /// create the file and write the document header and styles
		/// </summary>
		/// <param name="NumFields">number of columns</param>
		/// <param name="ObjectTypes">eg pline, region, point</param>
		public override void StartHeader(int NumFields, TObjectTypes ObjectTypes)
		{
			string DocName;

			// The branches below test the field FObjectTypes rather than the ObjectTypes
			// parameter, so the base call runs first.
			base.StartHeader(NumFields, ObjectTypes);
			// Each call creates a new writer over FileName + ".kml"; all later writes in this
			// class go to it until Close disposes it.
			FOutput.Writer = new Resources.TextLogWriter(this.FileName + ".kml");

			// DocName is derived from FileName and embedded in the document header text written
			// below.
			DocName = BitSetHelpers.TextHelpers.GetFileNameOf(FileName, '\u02FD', '\u02A8');
			FOutput.Writer.WriteEncoded(TRWBufferedStream.DecodeString(null, 7, 2024578385, 2L));
			FOutput.Writer.WriteEncoded(TGISWriteGML2.DecryptString(0, 6, 10L, 1603585867));
			FOutput.Writer.WriteEncoded(Resources.TextLogWriter.DecodeString(7, null, 1841692952, 6L));
			FOutput.Writer.WriteEncoded(TGISWriteMITAB.DecodeString(null, 9L, 7, 664098473) + DocName
				+ BitSetHelpers.StringLookup.ResolveCachedString(1, 510638604, typeof(StringTable.ByteBlock60)));

			// Document-level style text depends on the object type; a type other than region, line
			// or point gets no style section.
			if (FObjectTypes == TObjectTypes.otRegion)
			{
				FOutput.Writer.WriteEncoded(BitSetHelpers.StringLookup.ResolveCachedString(4, 510639163, typeof(Tables.LookupTable)));
				FOutput.Writer.WriteEncoded(TGISWriteSHP.DecodeString(4, 2, null, 944530390));
				FOutput.Writer.WriteEncoded(TGISWriteSHP.DecodeString(6, 3, null, 944530320));
				FOutput.Writer.WriteEncoded(StringTable.DecodeString(null, 5, 1670735244));
				FOutput.Writer.WriteEncoded(StringTable.DecodeString(null, 3, 1670735309));
				FOutput.Writer.WriteEncoded(Resources.TextLogWriter.DecodeString(1, null, 1841692672, 7L));
				FOutput.Writer.WriteEncoded(TGISWriteMITAB.DecodeString(null, 12L, 7, 664098439));
				FOutput.Writer.WriteEncoded(Resources.TextLogWriter.DecodeString(8, null, 1841693161, 10L));
				FOutput.Writer.WriteEncoded(TGISWriteMITAB.DecodeString(null, 8L, 7, 664097197));
				FOutput.Writer.WriteEncoded(TGISWriteGML2.DecryptString(NumFields, 3, 4L, 1603585545));
			}
			else if (FObjectTypes == TObjectTypes.otPline)
			{
				FOutput.Writer.WriteEncoded(TGISWriteMITAB.DecodeString(null, 9L, 0, 664098458));
				FOutput.Writer.WriteEncoded(TGISWriteSHP.DecodeString(14, 3, null, 944530391));
				FOutput.Writer.WriteEncoded(TRWBufferedStream.DecodeString(null, 7, 2024578010, 1L));
				FOutput.Writer.WriteEncoded(TGISWriteSHP.DecodeString(0, 6, null, 944530312));
				FOutput.Writer.WriteEncoded(StringTable.DecodeString(null, 1, 1670735311));
				FOutput.Writer.WriteEncoded(TGISWriteGML2.DecryptString(8, 3, 9L, 1603585545));
			}
			else if (FObjectTypes == TObjectTypes.otPoint)
			{
				FOutput.Writer.WriteEncoded(BitSetHelpers.StringLookup.ResolveCachedString(1, 510639140, typeof(telderix.mitab.mitab_c_open_delegate)));
				FOutput.Writer.WriteEncoded(TRWBufferedStream.DecodeString(null, 3, 2024577914, 4L));
				FOutput.Writer.WriteEncoded(TRWBufferedStream.DecodeString(null, 7, 2024577941, 13L));
				FOutput.Writer.WriteEncoded(TGISWriteSHP.DecodeString(2, 0, null, 944530156));
				FOutput.Writer.WriteEncoded(StringTable.DecodeString(null, 7, 1670734899));
				FOutput.Writer.WriteEncoded(TGISWriteGML2.DecryptString(NumFields, 1, 15L, 1603585920));
				FOutput.Writer.WriteEncoded(Resources.TextLogWriter.DecodeString(2, null, 1841694446, 13L));
				FOutput.Writer.WriteEncoded(TGISWriteMITAB.DecodeString(null, 12L, 2, 664098413));
				FOutput.Writer.WriteEncoded(TGISWriteGML2.DecryptString(6, 6, 6L, 1603585548));
			}
		}


		/// <summary>
		/// write the coordinates of one part
		/// </summary>
		/// <param name="Points"></param>
		private void WriteSegments(TFloatPointArrayEx Points)
		{
			int i;

			// The opening text is written once, then each point is written as x, a comma, then y,
			// each through Floattostr2, with a fixed suffix; an empty array writes only the
			// opening and closing text.
			FOutput.Writer.WriteRecord(TGISWriteMITAB.DecodeString(null, 13L, 7, 664097082));
			for (i = 0; i <= Points.Count - 1; i++)
			{
				FOutput.Writer.WriteRecord(__Global.Floattostr2(Points.Pnt[i].x) + "," + __Global.Floattostr2(Points.Pnt[i].y)
					+ TGISWriteGML2.DecryptString(10, 4, 10L, 1603585944));
			}
			FOutput.Writer.WriteEncoded(TGISWriteMITAB.DecodeString(null, 15L, 3, 664098365));
		}
    }
}
