/*
 * Writes features to two text outputs opened in StartHeader: a data file and a schema file, both
 * named from FileName plus fixed suffixes. AddField adds one schema record per field and, once
 * FWrittenFields reaches FNumFields, finishes and disposes the schema writer. AddPoint and
 * WriteSection write feature records to the data writer, with WriteFields turning a delimited
 * attribute line into one record per declared field, and every coordinate widens FBounds. Close
 * ends the data file, then reopens it and overwrites four fixed-width placeholders with the
 * collected extent.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace TeldeRix.Network
{
    /// <summary>
    /// Auto layout lets the runtime order the fields, so nothing may rely on their memory layout.
    /// The instance state is shared by all methods and is valid only between StartHeader and Close.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class TGISWriteGML2 :  TGISWrite
    {
	/// <summary>
	/// Only ever set to true, on the first non-polyline section with Index 0. After that, later
	/// first sections skip the two extra opening records, so those records appear once per writer
	/// instance.
	/// </summary>
	private bool FPoints;

        /// <summary>
        /// Built once in the static constructor from the assembly's public key token, one char per
        /// token byte. DecryptString indexes it modulo its length, so it must not be empty: with
        /// zero key chars that modulo throws DivideByZeroException.
        /// </summary>
        private static readonly char[] KeyChars;

        /// <summary>
        /// Packed source table for DecryptString. A seed picks an offset into it, and the entries
        /// there give a cache slot, a mask, a length header and the masked characters.
        /// </summary>
        private static readonly char[] EncodedChars;

        /// <summary>
        /// Memo of DecryptString results indexed by the slot read from EncodedChars. Each slot
        /// holds one string, so a string is built at most once per process.
        /// </summary>
        private static readonly string[] StringCache;

        /// <summary>
        /// Running extent of every coordinate written. StartHeader resets it, UpdateBounds widens
        /// it, and Close writes it back into the data file.
        /// </summary>
        private TGISWriteSHP.Bounds FBounds = new TGISWriteSHP.Bounds();
	/// <summary>
	/// Name taken from FileName in StartHeader and repeated in the header and in the closing
	/// records of each feature.
	/// </summary>
	private string FLayerName;
	/// <summary>
	/// Created in StartHeader and disposed in Close after the final record. Every geometry and
	/// attribute record goes through it.
	/// </summary>
	private Resources.TextLogWriter DataWriter;
	/// <summary>
	/// Created in StartHeader and disposed inside AddField when the last declared field has been
	/// added, so no schema record can follow that call.
	/// </summary>
	private Resources.TextLogWriter SchemaWriter;
	//
	public TGISWriteGML2()
	{
	}

        /// <summary>
        /// Turns one delimited attribute line into one record per declared field. The split result
        /// is stored in the shared FSL, and each call counts as one written record. Fields are
        /// numbered from 1 in FFieldInfo, while FSL is 0-based, hence FSL[f - 1].
        /// </summary>
        private void WriteFields(ref string Line)
		{
			// Overwrites FSL on every call, so its contents belong only to the current feature.
			FSL = __Global.DelimitedSplit(Line);
			FWrittenRecords += 1;
			Object obj;

			// Loops over the declared field count, not the number of values on the line. Extra
			// values are ignored and missing ones get the fallback below.
			for (int f = 1; f <= FNumFields; f++) {
				// get data
				if (f <= FSL.Count) {
					obj = (FSL[f - 1]);
				} else {
					// Used when the line has fewer values than fields. For example, 3 fields and
					// the line "a,b" give the fallback for field 3.
					obj = TGISWriteMITAB.DecodeString(null, 14L, 6, 664096861);
				}
				// get field name
				string FieldName = FFieldInfo[f].Name;
				TGISField FieldType = FFieldInfo[f].FieldType;
				// The type is taken from the schema, not from the value. A null Value is treated
				// as length 0 by the length checks below, so it takes the short form.
				string Value = obj as string;
				switch (FieldType) {
					case TGISField.gfDate:
						// Only a value of exactly 8 characters is split, into characters 0-3, 4-5
						// and 6-7, with fixed separators between them. Any other length, including
						// null, goes to the else branch.
						if ((Value != null ? TRWBufferedStream.MeasureLength<string>(Value, 879, 801) : 0) == 8) {
							DataWriter.WriteRecord(TGISWriteMIF.JoinStrings(new string[] { TGISWriteSHP.DecodeString(13, 1, null, 944530218), FieldName, StringTable.DecodeString(null, 1, 1670735210), __Global.Copy(Value, 0, 4), StringTable.DecodeString(null, 3, 1670735204), __Global.Copy(Value, 4, 2), StringTable.DecodeString(null, 8, 1670735215), __Global.Copy(Value, 6, 2), TRWBufferedStream.DecodeString(null, 2, 2024578160, 13L), FieldName, StringTable.DecodeString(null, 2, 1670735209) }, 817, 802));
						} else {
							// The fallback form writes the field name without any of the value.
							DataWriter.WriteRecord(TRWMemoryStream.ConcatStrings<string, string, string>(TGISWriteSHP.DecodeString(13, 7, null, 944530220), FieldName, TRWBufferedStream.DecodeString(null, 0, 2024578158, 14L), 'Ϫ', 960));
						}
						break;
					case TGISField.gfBoolean:
						// StrToBool picks one of two fixed records that differ only in their fixed
						// text. The raw Value itself is never written.
						if (__Global.StrToBool(Value)) {
							DataWriter.WriteRecord(TGISWriteMIF.JoinStrings(new string[] { TGISWriteSHP.DecodeString(1, 7, null, 944530220), FieldName, TGISWriteMITAB.DecodeString(null, 14L, 6, 664096778), FieldName, StringTable.DecodeString(null, 0, 1670735211) }, 968, 987));
						} else {
							DataWriter.WriteRecord(TGISWriteMIF.JoinStrings(new string[] { TGISWriteSHP.DecodeString(6, 1, null, 944530218), FieldName, TRWBufferedStream.DecodeString(null, 6, 2024578159, 8L), FieldName, StringTable.DecodeString(null, 5, 1670735214) }, 600, 587));
						}
						break;
					case TGISField.gfTime:
						// Exactly 9 characters are required, cut as 0-1, 2-3, 4-5 and 6-8 (two,
						// two, two and three characters). A shorter or longer value falls to the
						// form without the value.
						if ((Value != null ? TRWBufferedStream.MeasureLength<string>(Value, 142, 192) : 0) == 9) {
							DataWriter.WriteRecord(TGISWriteMIF.JoinStrings(new string[] { TGISWriteSHP.DecodeString(7, 0, null, 944530219), FieldName, StringTable.DecodeString(null, 3, 1670735208), __Global.Copy(Value, 0, 2), TGISWriteMITAB.DecodeString(null, 7L, 2, 664097461), __Global.Copy(Value, 2, 2), TGISWriteMITAB.DecodeString(null, 2L, 8, 664097471), __Global.Copy(Value, 4, 2), TGISWriteMITAB.DecodeString(null, 6L, 3, 664096981), __Global.Copy(Value, 6, 3), TRWBufferedStream.DecodeString(null, 1, 2024578163, 8L), FieldName, StringTable.DecodeString(null, 3, 1670735208) }, 621, 638));
						} else {
							DataWriter.WriteRecord(TRWMemoryStream.ConcatStrings<string, string, string>(TGISWriteSHP.DecodeString(3, 0, null, 944530219), FieldName, TRWBufferedStream.DecodeString(null, 2, 2024578156, 13L), 'î', 196));
						}
						break;
					case TGISField.gfDateTime:
						// Exactly 17 characters are required, cut at 0, 4, 6, 8, 10, 12 and 14
						// into pieces of 4, 2, 2, 2, 2, 2 and 3 characters. That is the date
						// layout above followed by the time layout.
						if ((Value != null ? TRWBufferedStream.MeasureLength<string>(Value, 594, 540) : 0) == 17) {
							DataWriter.WriteRecord(TGISWriteMIF.JoinStrings(new string[] { TGISWriteSHP.DecodeString(11, 2, null, 944530217), FieldName, StringTable.DecodeString(null, 5, 1670735214), __Global.Copy(Value, 0, 4), StringTable.DecodeString(null, 3, 1670735204), __Global.Copy(Value, 4, 2), StringTable.DecodeString(null, 3, 1670735204), __Global.Copy(Value, 6, 2), StringTable.DecodeString(null, 7, 1670735208), __Global.Copy(Value, 8, 2), TGISWriteMITAB.DecodeString(null, 5L, 7, 664097456), __Global.Copy(Value, 10, 2), TGISWriteMITAB.DecodeString(null, 7L, 5, 664097458), __Global.Copy(Value, 12, 2), TGISWriteMITAB.DecodeString(null, 10L, 6, 664096976), __Global.Copy(Value, 14, 3), TRWBufferedStream.DecodeString(null, 3, 2024578161, 15L), FieldName, StringTable.DecodeString(null, 0, 1670735211) }, 227, 240));
						} else {
							DataWriter.WriteRecord(TRWMemoryStream.ConcatStrings<string, string, string>(TGISWriteSHP.DecodeString(2, 6, null, 944530221), FieldName, TRWBufferedStream.DecodeString(null, 4, 2024578154, 5L), 'ò', 216));
						}
						break;
					default:
						// string data
						if (FieldType == TGISField.gfChar) {
							DataWriter.WriteRecord(TGISWriteMIF.JoinStrings(new string[] { TGISWriteSHP.DecodeString(6, 5, null, 944530222), FieldName, StringTable.DecodeString(null, 6, 1670735213), __Global.XMLEncode(Value), TRWBufferedStream.DecodeString(null, 8, 2024578170, 10L), FieldName, StringTable.DecodeString(null, 0, 1670735211) }, 365, 382));
						} else {
							// Same shape as the gfChar branch, built with plain concatenation
							// instead of JoinStrings.
							DataWriter.WriteRecord(TGISWriteSHP.DecodeString(2, 1, null, 944530218) + FieldName + StringTable.DecodeString(null, 8, 1670735203) + __Global.XMLEncode(Value) + TRWBufferedStream.DecodeString(null, 8, 2024578170, 10L) + FieldName + StringTable.DecodeString(null, 3, 1670735208));
						}
						break;
				}
			}
		}
		
		//
		private void UpdateBounds(double X,double Y)
		{
			//
			if (X < FBounds.MinX) {
				// The four checks are independent rather than else-if. After the reset the minimum
				// is cBigFloat and the maximum is -cBigFloat, so the first point must replace
				// both: (3, 7) sets MinX = MaxX = 3 and MinY = MaxY = 7.
				FBounds.MinX = X;
			}
			if (Y < FBounds.MinY) {
				FBounds.MinY = Y;
			}
			if (X > FBounds.MaxX) {
				FBounds.MaxX = X;
			}
			if (Y > FBounds.MaxY) {
				FBounds.MaxY = Y;
			}
		}
		//
		protected override void WriteSection(int Index,ref TFloatPointArrayEx Segments)
		{
			// Runs before any record is written. The FWrittenParts test at the end reads the part
			// counter as it stands after this call.
			base.WriteSection(Index, ref Segments);
			// For polylines, each section is written as its own complete member: opening records,
			// coordinates, then closing records.
			if (FObjectTypes == TObjectTypes.otPolyLine) {
				DataWriter.WriteRecord(TGISWriteSHP.DecodeString(0, 2, null, 944530235));
				DataWriter.WriteRecord(Resources.TextLogWriter.DecodeString(3, null, 1841692746, 0L));
				WriteCoordinates(Segments);
				DataWriter.WriteRecord(TGISWriteSHP.DecodeString(Index, 1, null, 944530369));
				DataWriter.WriteRecord(Resources.TextLogWriter.DecodeString(7, null, 1841692707, 1L));
			} else {
				// For other types, Index 0 opens the feature and each later section adds only a
				// separator record. All sections of one feature therefore share one enclosing
				// element.
				if (Index > 0) {
					DataWriter.WriteRecord(TRWBufferedStream.DecodeString(null, 2, 2024578085, 15L));
				} else {
					if (!FPoints) {
						DataWriter.WriteRecord(DecryptString(Index, 7, 9L, 1603585577));
						DataWriter.WriteRecord(BitSetHelpers.StringLookup.ResolveCachedString(2, 510638597, typeof(telderix.mitab.mitab_c_get_text_bgcolor_delegate)));
					}
					// Sets FPoints between these records, so the two records written just above it
					// are skipped from then on.
					DataWriter.WriteRecord(StringTable.DecodeString(null, 1, 1670735137));
					DataWriter.WriteRecord(TGISWriteMITAB.DecodeString(null, 3L, 3, 664097229));
					FPoints = true;
					DataWriter.WriteRecord(TGISWriteSHP.DecodeString(14, 3, null, 944530405));
				}
				DataWriter.WriteRecord(DecryptString(Index, 7, 2L, 1603585594));
				WriteCoordinates(Segments);
				DataWriter.WriteRecord(TRWBufferedStream.DecodeString(null, 7, 2024578056, 10L));
				// The closing record depends on whether this was the first section (Index <= 0) or
				// a later one.
				if (Index <= 0) {
					DataWriter.WriteRecord(DecryptString(8, 8, 6L, 1603585559));
				} else {
					DataWriter.WriteRecord(StringTable.DecodeString(null, 2, 1670735357));
				}
			}
			// Once the part counter equals FNumParts, the feature is closed: type-specific closing
			// records, then a record carrying FLayerName, then a final record.
			if (FWrittenParts == FNumParts) {
				if (FObjectTypes == TObjectTypes.otPolyLine) {
					DataWriter.WriteRecord(StringTable.DecodeString(null, 4, 1670735330));
				} else {
					DataWriter.WriteRecord(DecryptString(Index, 0, 5L, 1603585582));
					DataWriter.WriteRecord(BitSetHelpers.StringLookup.ResolveCachedString(8, 510638607, typeof(TGISWriteKML2)));
					DataWriter.WriteRecord(TRWBufferedStream.DecodeString(null, 6, 2024578551, 14L));
				}
				DataWriter.WriteRecord(DecryptString(Index, 2, 6L, 1603585486));
				DataWriter.WriteRecord(TRWMemoryStream.ConcatStrings<string, string, string>(TRWBufferedStream.DecodeString(null, 0, 2024578162, 11L), FLayerName, StringTable.DecodeString(null, 8, 1670735203), 'Χ', 909));
				DataWriter.WriteRecord(TGISWriteMITAB.DecodeString(null, 1L, 8, 664097279));
			}
		}


        /// <summary>
        /// Calls base.AddField first, which FWrittenFields is then read against. Types outside the
        /// eight listed cases get no schema record.
        /// </summary>
        public override void AddField(string FieldName, TGISField Field, byte Width, byte decimals)
		{
			//
			base.AddField(FieldName, Field, Width, decimals);
			// write to structure file
			TGISField usingExpressionValue = Field;
			switch (usingExpressionValue) {
				case TGISField.gfChar:
				    SchemaWriter.WriteRecord(TRWMemoryStream.ConcatStrings<string, string, string>(Resources.TextLogWriter.DecodeString(3, null, 1841692692, 6L), FieldName, DecryptString(10, 6, 9L, 1603585648), 'ɺ', 592));
					break;
				case TGISField.gfInteger:
				    SchemaWriter.WriteRecord(TRWMemoryStream.ConcatStrings<string, string, string>(Resources.TextLogWriter.DecodeString(8, null, 1841692703, 3L), FieldName, BitSetHelpers.StringLookup.ResolveCachedString(1, 510638637, typeof(telderix.mitab.mitab_c_get_text_width_delegate)), '·', 941));
					break;
				case TGISField.gfDouble:
				    SchemaWriter.WriteRecord(TRWMemoryStream.ConcatStrings<string, string, string>(Resources.TextLogWriter.DecodeString(1, null, 1841692694, 3L), FieldName, BitSetHelpers.StringLookup.ResolveCachedString(4, 510638632, typeof(telderix.mitab.mitab_c_get_projinfo_delegate)), 'ǀ', 490));
					break;
				case TGISField.gfCurrency:
				    SchemaWriter.WriteRecord(TRWMemoryStream.ConcatStrings<string, string, string>(Resources.TextLogWriter.DecodeString(7, null, 1841692688, 0L), FieldName, TGISWriteSHP.DecodeString(3, 1, null, 944530360), 'ƀ', 426));
					break;
				case TGISField.gfMemo:
				    SchemaWriter.WriteRecord(TRWMemoryStream.ConcatStrings<string, string, string>(Resources.TextLogWriter.DecodeString(0, null, 1841692695, 15L), FieldName, TGISWriteSHP.DecodeString(13, 2, FieldName, 944530363), 'Γ', 953));
					break;
				case TGISField.gfDate:
				    SchemaWriter.WriteRecord(TRWMemoryStream.ConcatStrings<string, string, string>(Resources.TextLogWriter.DecodeString(6, null, 1841692689, 8L), FieldName, StringTable.DecodeString(null, 6, 1670735292), 'ʌ', 678));
					break;
				case TGISField.gfBoolean:
				    SchemaWriter.WriteRecord(TRWMemoryStream.ConcatStrings<string, string, string>(Resources.TextLogWriter.DecodeString(2, null, 1841692693, 14L), FieldName, TRWBufferedStream.DecodeString(null, 2, 2024578501, 14L), 'Ń', 361));
					break;
				case TGISField.gfTime:
				    SchemaWriter.WriteRecord(TRWMemoryStream.ConcatStrings<string, string, string>(Resources.TextLogWriter.DecodeString(5, null, 1841692690, 5L), FieldName, TRWBufferedStream.DecodeString(null, 5, 2024578479, 13L), '̿', 789));
					break;
				case TGISField.gfDateTime:
				    SchemaWriter.WriteRecord(TRWMemoryStream.ConcatStrings<string, string, string>(Resources.TextLogWriter.DecodeString(3, null, 1841692692, 4L), FieldName, TGISWriteSHP.DecodeString(9, 8, null, 944529989), '\u009C', 182));
					break;
			}

			// all fields added: finish and close the structure file
			if (FWrittenFields == FNumFields) {
				switch (FObjectTypes) {
					case TObjectTypes.otPolyLine:
					    SchemaWriter.WriteRecord(BitSetHelpers.StringLookup.ResolveCachedString(8, 510638667, typeof(telderix.mitab.mitab_c_get_text_angle_delegate)));
						break;
					case TObjectTypes.otPolygon:
					    SchemaWriter.WriteRecord(TGISWriteMITAB.DecodeString(null, 9L, 0, 664097170));
						break;
					case TObjectTypes.otPoint:
					    SchemaWriter.WriteRecord(TRWBufferedStream.DecodeString(null, 2, 2024578446, 2L));
						break;
				}
			    SchemaWriter.WriteRecord(Resources.TextLogWriter.DecodeString(4, null, 1841693180, 6L));
			    SchemaWriter.WriteRecord(TRWBufferedStream.DecodeString(null, 1, 2024578422, 4L));
			    SchemaWriter.WriteRecord(DecryptString(10, 7, 14L, 1603585665));
			    SchemaWriter.WriteRecord(BitSetHelpers.StringLookup.ResolveCachedString(7, 510638723, typeof(TRWMemoryStream)));
			    SchemaWriter.WriteRecord(StringTable.DecodeString(null, 7, 1670734931));
				if (SchemaWriter != null)
					SchemaWriter.Dispose();
			}
		}

		//
            public override void AddPoint(double X, double Y, string Attrib)
		{
			// Only point layers write anything here; for other object types the call returns
			// without output and without touching the bounds.
			if (FObjectTypes == TObjectTypes.otPoint) {
			    DataWriter.WriteRecord(BitSetHelpers.StringLookup.ResolveCachedString(2, 510638569, typeof(telderix.mitab.mitab_c_set_field_delegate)));
			    DataWriter.WriteRecord(TRWMemoryStream.ConcatStrings<string, string, string>(TGISWriteSHP.DecodeString(1, 7, null, 944530220), FLayerName, StringTable.DecodeString(null, 5, 1670735214), 'ȹ', 531));
				// Attrib is passed by reference to WriteFields, which splits it into FSL and
				// writes one record per declared field.
				WriteFields(ref Attrib);
			    DataWriter.WriteRecord(BitSetHelpers.StringLookup.ResolveCachedString(1, 510638608, typeof(TMISymbol)));
			    // Writes the integer epsg into the geometry opening record via IntToStr.
			    DataWriter.WriteRecord(TRWMemoryStream.ConcatStrings<string, string, string>(StringTable.DecodeString(null, 1, 1670734921), __Global.IntToStr(epsg), TRWBufferedStream.DecodeString(null, 4, 2024578130, 14L), 'Ć', 300));
			    // X and Y are formatted with Floattostr2 and joined with a fixed separator into a
			    // single coordinate record.
			    DataWriter.WriteRecord(TGISWriteMIF.JoinStrings(new string[] { TGISWriteSHP.DecodeString(14, 1, Attrib, 944530033), __Global.Floattostr2(X), TRWBufferedStream.DecodeString(null, 5, 2024578230, 3L), __Global.Floattostr2(Y), TGISWriteSHP.DecodeString(15, 7, null, 944529923) }, 4, 23));
			    DataWriter.WriteRecord(StringTable.DecodeString(null, 0, 1670734958));
			    DataWriter.WriteRecord(DecryptString(5, 2, 5L, 1603585486));
			    DataWriter.WriteRecord(TRWMemoryStream.ConcatStrings<string, string, string>(TRWBufferedStream.DecodeString(null, 6, 2024578164, 3L), FLayerName, StringTable.DecodeString(null, 1, 1670735210), 'ȁ', 555));
			    DataWriter.WriteRecord(TGISWriteMITAB.DecodeString(null, 7L, 3, 664097268));
				//
				UpdateBounds(X, Y);
			}
		}

		//
		public override void Close()
		{
			//
			const int Numbytes = 16;
			// Scratch buffer for one bound. Each placeholder is overwritten with exactly 16 bytes,
			// so FormatBound must supply at least 16 characters.
			Byte[] BoundBytes = new Byte[Numbytes];
			string Line = null;

			// Runs base.Close before the data file's last record and the bounds patch.
			base.Close();
			//
			if (Fopen) {
				// close files
			        DataWriter.WriteRecord(TGISWriteSHP.DecodeString(1, 6, null, 944529961));
				// DataWriter must be disposed before the same file is reopened below through
				// TRWFileStream.
				if (DataWriter != null)
					DataWriter.Dispose();
				//
				// update data bounds
				if (FBounds.MinX != __Global.cBigFloat) {
					// Reopens the data file read-write by its name to patch it in place.
					TRWFileStream DataFile = new TRWFileStream(TRWCustomMemoryStream.ConcatStrings<string, string>(FileName, TGISWriteMITAB.DecodeString(null, 6L, 4, 664097110), 696, 726), __Global.fmOpenReadWrite);
					int cnt = 0;
					bool Found = false;
					// Scans every byte offset and reads 7 characters at each to compare against
					// the two placeholder tags.
					int LastPosition = (int)(DataFile.Size - 1L);
					for (int Position = 0; Position <= LastPosition; Position++) {
						DataFile.Seek(Position, SeekOrigin.Begin);
						string Tag = DataFile.ReadString(7);
						// cnt fixes the expected order of matches: the first tag at cnt 0 and 2
						// (MinX, then MaxX) and the second at cnt 1 and 3 (MinY, then MaxY). A tag
						// found out of turn is skipped.
						if ((cnt == 0 || cnt == 2) && TGISWriteKML2.IsEqualStrings<string, string>(Tag, BitSetHelpers.StringLookup.ResolveCachedString(2, 510638773, typeof(TINIFile)), 480, 462)) {
							if (cnt == 0) {
								Line = FormatBound(FBounds.MinX);
							} else {
								Line = FormatBound(FBounds.MaxX);
							}
							Found = true;
						} else if ((cnt == 1 || cnt == 3) && TGISWriteKML2.IsEqualStrings<string, string>(Tag, Resources.TextLogWriter.DecodeString(4, null, 1841693096, 1L), 349, 371)) {
							if (cnt == 1) {
								Line = FormatBound(FBounds.MinY);
							} else {
								Line = FormatBound(FBounds.MaxY);
							}
							Found = true;
						}
						if (Found) {
							for (int i = 0; i < Numbytes; i++) {
								// Each character is cast to byte, so the bound text must be
								// single-byte. Only the first 16 characters are copied even if
								// FormatBound returns more.
								BoundBytes[i] = (byte)TGISWriteSHP.CharAt<string>(Line, i, 566, 'ɉ');
							}
							// Writes right after the 7-character ReadString, through the same
							// DataFile position.
							DataFile.Write(BoundBytes, Numbytes);
							cnt += 1;
							// Stops after the fourth patch. With fewer matches the loop runs on to
							// the last byte.
							if (cnt == 4)
								break;
							Found = false;
						}
					}
					if (DataFile != null) {
						DataFile.Dispose();
					}
					// Inside the bounds branch, so it is reached only when at least one coordinate
					// was recorded.
					Fopen = false;
				}
			}
		}

        public override void Drop()
		{

                // Runs base.Drop first, then deletes two files named from FileName plus fixed
                // suffixes.
                base.Drop();

            __Global.DeleteFile(TRWCustomMemoryStream.ConcatStrings<string, string>(FileName, TGISWriteMITAB.DecodeString(null, 7L, 4, 664097110), 277, 379));
            __Global.DeleteFile(TRWCustomMemoryStream.ConcatStrings<string, string>(FileName, TGISWriteSHP.DecodeString(10, 8, null, 944529969), 816, 862));
        }

		/// <summary>
		/// This has to run before any field or geometry call, because it creates both writers,
		/// derives FLayerName and resets the bounds.
		/// </summary>
		public override void StartHeader(int NumFields,TObjectTypes ObjectTypes)
		{
			//
			base.StartHeader(NumFields, ObjectTypes);
			// create a new output file
		        DataWriter = new Resources.TextLogWriter(TRWCustomMemoryStream.ConcatStrings<string, string>(FileName, TGISWriteMITAB.DecodeString(null, 3L, 0, 664097106), 619, 517));
			// create the structure file
		        SchemaWriter = new Resources.TextLogWriter(TRWCustomMemoryStream.ConcatStrings<string, string>(FileName, TGISWriteSHP.DecodeString(11, 2, null, 944529979), 192, 174));
			//
			FLayerName = BitSetHelpers.TextHelpers.GetFileNameOf<string>(FileName, 'ǋ', 'ƞ');
			//
		        DataWriter.WriteRecord(TRWBufferedStream.DecodeString(null, 2, 2024578388, 8L));
		        // Joins fixed text with FLayerName, which appears three times in this header
		        // record.
		        DataWriter.WriteRecord(TGISWriteMIF.JoinStrings(new string[] { TRWBufferedStream.DecodeString(null, 7, 2024578311, 10L), FLayerName, TRWBufferedStream.DecodeString(null, 5, 2024577785, 13L), FLayerName, TGISWriteMITAB.DecodeString(null, 2L, 8, 664096851), FLayerName, TRWBufferedStream.DecodeString(null, 5, 2024577615, 10L) }, 914, 897));
		        DataWriter.WriteRecord(TGISWriteSHP.DecodeString(NumFields, 8, null, 944530127));
		        DataWriter.WriteRecord(Resources.TextLogWriter.DecodeString(0, null, 1841693114, 14L));
		        DataWriter.WriteRecord(Resources.TextLogWriter.DecodeString(5, null, 1841693119, 3L));
		        DataWriter.WriteRecord(DecryptString(NumFields, 6, 1L, 1603585735));

		        // The schema file gets its own header, which also repeats FLayerName, before
		        // AddField adds the per-field records.
		        SchemaWriter.WriteRecord(BitSetHelpers.StringLookup.ResolveCachedString(0, 510638788, typeof(telderix.mitab.mitab_c_open_delegate)));
		        SchemaWriter.WriteRecord(TGISWriteMIF.JoinStrings(new string[] { BitSetHelpers.StringLookup.ResolveCachedString(7, 510638892, typeof(telderix.mitab.LineSpacing)), FLayerName, BitSetHelpers.StringLookup.ResolveCachedString(7, 510638968, typeof(telderix.mitab.mitab_c_get_vertex_y_delegate)), FLayerName, BitSetHelpers.StringLookup.ResolveCachedString(6, 510638993, typeof(telderix.mitab.mitab_c_get_parts_delegate)) }, 961, 978));
		        SchemaWriter.WriteRecord(TRWBufferedStream.DecodeString(null, 0, 2024577622, 1L));
		        SchemaWriter.WriteRecord(DecryptString(NumFields, 8, 1L, 1603585836));
		        SchemaWriter.WriteRecord(BitSetHelpers.StringLookup.ResolveCachedString(7, 510639132, typeof(TCDS)));
		        SchemaWriter.WriteRecord(StringTable.DecodeString(null, 8, 1670734851));
		        SchemaWriter.WriteRecord(TGISWriteMITAB.DecodeString(null, 10L, 6, 664098534));
		        SchemaWriter.WriteRecord(DecryptString(NumFields, 7, 4L, 1603585665));
		        SchemaWriter.WriteRecord(BitSetHelpers.StringLookup.ResolveCachedString(4, 510638720, typeof(telderix.mitab.mitab_c_create_feature_delegate)));
		        SchemaWriter.WriteRecord(TGISWriteMIF.JoinStrings(new string[] { Resources.TextLogWriter.DecodeString(5, null, 1841692690, 1L), FLayerName, Resources.TextLogWriter.DecodeString(5, null, 1841692960, 14L), FLayerName, Resources.TextLogWriter.DecodeString(3, null, 1841692983, 8L) }, 235, 248));
		        SchemaWriter.WriteRecord(TRWMemoryStream.ConcatStrings<string, string, string>(TGISWriteMITAB.DecodeString(null, 6L, 2, 664098522), FLayerName, TGISWriteMITAB.DecodeString(null, 2L, 3, 664098484), '·', 157));
		        SchemaWriter.WriteRecord(StringTable.DecodeString(null, 1, 1670734858));
		        SchemaWriter.WriteRecord(TRWBufferedStream.DecodeString(null, 4, 2024577955, 2L));
		        SchemaWriter.WriteRecord(DecryptString(NumFields, 4, 0L, 1603585978));
			// reset data bounds
			FBounds.MinX = __Global.cBigFloat;
			FBounds.MinY = __Global.cBigFloat;
			// The minimum starts at cBigFloat and the maximum at -cBigFloat, so any real
			// coordinate replaces both. Close tests MinX against cBigFloat to tell whether any
			// coordinate was written.
			FBounds.MaxX = -__Global.cBigFloat;
			FBounds.MaxY = -__Global.cBigFloat;
		}

		/// <summary>
		/// Pads a bound to at least 16 characters for the fixed-width overwrite in Close. For
		/// example, 12.5 gives "12.5": it has a point, so only the padding loop runs, until the
		/// length reaches at least 16.
		/// </summary>
		private string FormatBound(double Value)
		{
			string Text = __Global.Floattostr2(Value);
			if (TRWBufferedStream.MeasureLength<string>(Text, 794, 852) < 16) {
				// Adds a fixed suffix when the text has no ".", before padding begins.
				if (__Global.Pos(".", Text) == -1) {
					Text = TRWCustomMemoryStream.ConcatStrings<string, string>(Text, TGISWriteMITAB.DecodeString(null, 14L, 1, 664096983), 554, 580);
				}
				while (TRWBufferedStream.MeasureLength<string>(Text, 564, 634) < 16) {
					// Appends fixed text until the length is at least 16. A longer result is cut
					// to 16 bytes in Close.
					Text = Text + StringTable.DecodeString(null, 4, 1670735526);
				}
			}
			return Text;
		}

		/// <summary>
		/// Wraps a point list in opening and closing records, one record per point. An empty
		/// Segments writes only the wrappers and leaves FBounds unchanged.
		/// </summary>
		private void WriteCoordinates(TFloatPointArrayEx Segments)
		{
			DataWriter.WriteRecord(TGISWriteSHP.DecodeString(0, 8, null, 944530040));
			for (int f = 0; f <= Segments.Count - 1; f++) {
				DataWriter.WriteRecord(TRWStreamDecorator.ConcatFourStrings<string, string, string, string>(__Global.Floattostr2(Segments.Pnt[f].x), TRWBufferedStream.DecodeString(null, 5, 2024578230, 9L), __Global.Floattostr2(Segments.Pnt[f].y), TGISWriteMITAB.DecodeString(null, 6L, 7, 664096860), 672, 'ʑ'));
				// Every written vertex widens the extent, so the patched bounds cover all polyline
				// and polygon coordinates as well as single points.
				UpdateBounds(Segments.Pnt[f].x, Segments.Pnt[f].y);
			}
			DataWriter.WriteRecord(TGISWriteSHP.DecodeString(0, 0, null, 944529924));
		}

		static TGISWriteGML2()
		{
			EncodedChars = new char[] { '몄', '몜', '몄', '몞', '뢂', '몢', '룳', '뭵', '믴', '맼', '목', '몲', '뢝', '몸', '룺', '뭘', '믯', '맶', '몭', '몲', '뢘', '몎', '룵', '뭦', '믯', '맺', '몧', 'ꇶ', 'ꇼ', 'ꇷ', 'ꏜ', 'ꁍ', 'ꃞ', 'ꋗ', 'ꆍ', 'ꆫ', 'ꎺ', 'ꆑ', 'ꏔ', 'ꁅ', 'ﮆ', 'ﮂ', 'ﮄ', '况', '\uFAFC', '\uF8F4', 'ﮎ', '誟', '誉', '誜', '裣', '譲', '诲', '觧', '誣', '誄', '袅', '誾', '裿', '譽', '诬', '觼', '誴', '誑', '袿', '誩', '裓', '譾', '诡', '觼', '誸', '誛', '벡', '벦', '벥', '뺭', '벚', '뻓', '뵋', '뷚', '뿗', '벽', '휉', '휋', '휌', '훧', '홲', '貳', '貨', '貵', '迁', '貑', '貸', '躹', '貉', '軄', '赯', '跟', '迅', '貢', '貾', '躠', '貃', '軉', '赖', '跳', '运', '貘', '貽', '躓', '貅', '軿', '赒', '跍', '运', '貔', '買', '쿰', '쿻', '쿷', '쾨', '춹', '쾝', '춦', '츴', '캮', '첷', '쿻', '쿝', '췀', '쿦', '眷', '眠', '眿', '瑎', '看', '眻', '甼', '眖', '畅', '盄', '癷', '瑎', '眜', '眮', '甗', '眖', '畁', '盓', '癷', '瑃', '眦', '眼', '甩', '眖', '畍', '盙', '㭨', '㭥', '㭡', '㠱', '㭧', '㭄', '㥅', '㭲', '㤰', '㪸', '㨠', '㠰', '㭢', '㭏', '㥞', '㭪', '吊', '吇', '吀', '坊', '吁', '吱', '嘷', '吚', '噑', '嗚', '啂', '坒', '吀', '吭', '嘼', '合', '꾈', '꾐', '꾃', '귩', '깤', '껻', '곰', '꾥', '꾆', '궕', '꾂', '귯', '깳', '껲', '곫', '꾙', '꾕', '궒', '꾺', '귄', '깨', '껈', '곽', '꾧', '꾕', '궞', '꾰', '턷', '턧', '턻', '턻', '팯', '턃', '퍴', '탑', '큌', '퉏', '턺', '텾', '팦', '턕', '퍋', '탚', '큃', '퉎', '턬', '댩', '댢', '댤', '덎', '넏', '늒', '뉓', '끙', '댆', '댐', '넳', '댘', '녕', '닩', 'Ⱛ', 'Ⱐ', 'Ⱕ', '\u2D9D', 'ⴂ', '⼄', 'Ⰰ', 'Ⱕ', '⸵', 'Ⱞ', '⹝', 'ⷌ', 'ⵛ', '⽿', '闞', '闎', '闑', '韄', '闻', '鞴', '鐩', '钞', '隽', '闵', '闐', '韾', '门', '鞒', '鐿', '钠', '隽', '闹', '闚', '〱', '〾', '〡', '〜', '〱', '㈢', '〈', '㉋', '㇀', 'ㅗ', '㍥', '「', '〯', '㈡', '\u3000', '㉌', '㇛', 'ㅹ', 'ꎜ', 'ꎘ', 'ꎍ', 'ꏗ', 'ꆎ', 'ꎢ', 'ꆭ', '鰩', '鰥', '鰻', '鸸', '鰙', '鹊', '鷅', '鵩', '齝', '鰸', '鰢', '鸷', '鰈', '鹓', '鷇', '蕫', '蕮', '蕸', '蜶', '蕚', '蜗', '蒚', '葖', '룽', '룲', '룩', '룧', '룇', '뫃', '룧', '몭', '뤡', '릦', '뮦', '룼', '룓', '뫝', '룼', '몡', '뤱', '릤', 'ؠ', 'د', 'ص', 'ݑ', 'Ւ', '؞', 'ؖ', 'Ы', 'ؐ', 'р', '\u07FC', 'ݜ', 'ը', '،', 'ب', 'Ы', '\u061C', 'ў', '粜', '粗', '粊', '粫', '粌', '纚', '粰', '红', '絲', '緮', '翦', '糿', '粑', '纇', '悡', '悠', '悶', '拭', '\u2EF6', '⻫', '⻮', 'ⲁ', '⼐', '⾚', 'ⶎ', '⻔', '\u2EFC', 'ⲩ', '⻆', 'ⲇ', '⽕', '⾝', 'ⶒ', '⻍', '⻲', 'ⲩ', '⻐', 'ⲑ', '⼖', '⾌', 'ⶋ', '⻚', '⻰', 'ⲩ', '⻍', 'Ⲋ', '⼜', '⾎', 'ⶄ', '⻪', '킰', '킿', '킩', '틯', '킀', '틏', '텃', '퇆', '폓', '킒', '킬', '튢', '탅', '틆', '텝', '퇆', '폋', '킮', '遮', '遧', '遴', '鄅', '錗', '遉', '遫', '鉽', '遚', '鈐', '醾', '酑', '꺴', '꺰', '꺯', '귂', '꺎', '꺼', '겏', '髛', '髖', '髇', '駮', '骹', '骐', '预', '髼', '颭', '鬬', '鮭', '馡', '髼', '髞', '飁', '髊', '鏛', '鏟', '鏆', '鏷', '鏓', '釐', '鎠', '\u05EE', '\u05ED', 'װ', '߳', 'ך', 'މ', '麶', '麰', '麩', '黡', '鲻', '麁', '鲙', '鼕', '龓', '鷈', '鷂', '鷨', '鿥', '鰔', '鲒', '麏', '鷇', '鷩', '鿤', '鷂', '鿴', '鱷', '룝', '룓', '룼', '뢨', '뫴', '뤺', '린', '뮥', '룰', '룑', '뫰', '뢶', '몫', '뤳', '릣', '뮤', '뢯', '\uAB18', 'ꬖ', 'ꬺ', '\uA959', 'ꬣ', 'ꥤ', '\uAAFC', 'ꩾ', 'ꡣ', 'ꬹ', 'ꬡ', '\uA95D', 'ꬡ', 'ꥦ', '\uAAFC', 'ꨨ', '꠳', '㪺', '㪪', '㪙', '㦓', '㪓', '㪽', '㢬', '㪽', '㣛', '㭘', '㯀', '㧃', '㪝', '㪟', '㣿', '㪃', '㣄', '㭞', '㮙', '줚', '줒', '줾', '쬷', '주', '졩', '쩴', '줠', '줠', '쭊', '쥳', '厄', '厒', '厡', '可', '凤', '剎', '勢', '僡', '厫', '厉', '冕', '厤', '凸', '剅', '勩', '僶', '厤', '厃', '冒', '叫', '击', '剪', '勼', '傼', '叶', '堕', '堄', '堳', '嬼', '塴', '塞', '娍', '堮', '婯', '姤', '奾', '孱', '塹', '塁', '娏', '堰', '婿', '姢', '太', '嬠', '탰', '탻', '탗', '탫', '틮', '탍', '튠', '텝', '톂', '펂', '탊', '탪', '틶', '탶', '蟜', '蟐', '蟴', '藆', '蟽', '薶', '蘝', '蚐', '蓥', '蟿', '蟐', '藗', '蟺', '薶', '蘌', '䎬', '䎰', '䎅', '䏇', '䇓', '䉝', '䋦', '䃞', '䎎', '䎼', '䆧', '䎊', '䆐', '䈓', '䋝', '䃔', '䎋', '䎢', '䆶', '䎋', '䆜', '䈑', '䋟', '䃉', '䎷', '䎠', '䆿', '䎀', '䇋', '䉜', '䊏', '\uF02B', '\uF03A', '\uF001', '\uF302', '\uF011', '\uF02C', '\uF231', '\uF00A', '\uF256', '\uF1C7', '\uF177', '\uF344', '\uF000', '\uF02E', '\uF224', '\uF013', '\uF257', '\uF1CB', '\uF11B', '\uF300', '桦', '桬', '桍', '樧', '桝', '樚', '概', '椀', '欝', '桇', '桟', '樶', '栏', '肷', '肻', '肛', '胜', '苃', '腚', '臁', '菲', '肋', '肿', '芭', '肌', '苍', '腸', '膔', '顠', '顲', '額', '饁', '鬄', '顧', '顰', '驭', '顔', '騗', '馍', '養', '鬘', '顬', '须', '驺', '顁', '騆', '馌', '饐', '魋', '\u1942', 'ᥘ', 'ᥬ', 'ᤕ', '᭄', 'ᥕ', 'ᬵ', 'ᢤ', 'ᠹ', 'ᨻ', '\u1979', '᥄', '᭟', '\u192D', 'ᬽ', '\u18AC', 'ᠺ', '᩺', 'ᤰ', 'ᤕ', 'ᭅ', '\u1978', 'ᬓ', '\u18FB', 'ᠱ', 'ᨸ', 'ᥫ', 'ᤄ', 'ᬁ', '璗', '琊', '璸', '瓀', '盇', '瓠', '盪', '畻', '痡', '矴', '璺', '璛', '的', '璮', '盫', '畗', '痭', '矲', '璬', '璊', '皉', '璧', '盂', '畋', '疲', '矬', '璴', '璙', '益', '瓿', '直', '畡', '痧', '矲', '璞', '璐', '皇', '璫', '盰', '畡', '痼', '矩', '璭', '璍', '皊', '璷', '盷', '甴', '疪', '知', '璩', '璇', '皼', '璱', '盡', '畦', '痽', '矴', '璸', '璛', '皎', '瓸', '盷', '畲', '痿', '瞢', '瓤', '璛', '皘', '璻', '盰', '甴', '疪', '石', '璼', '璌', '皝', '璶', '盥', '畱', '痎', '瞢', '瓤', '璛', '皅', '璣', '盪', '甴', '痼', '矮', '璼', '璓', '皍', '璮', '盡', '用', 'ᛤ', 'ᛠ', 'ᛔ', 'ᓷ', 'ᛜ', 'ᒜ', 'ᝉ', '껑', '꺝', '껠', '꺺', '고', '꽠', '꿠', '귴', '꺰', '껔', '곃', '껯', '곭', '꼦', '꾫', '궨', '꺱', '껋', '곇', '껣', '견', '꼷', '꾾', '궩', '꺱', '껏', '곙', '껳', '곭', '꽽', '꿴', '궶', '껫', '껌', '곆', '꺦', '곿', '꼡', '꾠', '궪', '껲', '껀', '겎', '껨', '겯', '꼹', '꿲', '禪', '禠', '禘', '碋', '竘', '禇', '禭', '箰', '禊', '篈', '硌', '磆', '突', 'ᨘ', 'ᨊ', 'ᨫ', 'ᩏ', '᠂', 'ᨡ', 'ᡪ', '\u1BF8', '᭴', 'ᤠ', 'ᩪ', 'ᩉ', 'ᡉ', '\u1A7D', 'ᠵ', '᯾', '᭫', '\u196E', 'ᨵ', 'ᨂ', 'ᡛ', '⎅', '⎌', '⎱', '∦', '⊪', '₢', '⏻', '⏜', '⇊', '⏾', '↦', '∪' };
			// Each token byte becomes one key char. Its length sets the key length used by
			// DecryptString.
			byte[] Token = Assembly.GetExecutingAssembly().GetName().GetPublicKeyToken();
			int Count = Token.Length;
			char[] Key = new char[Count];
			for (int i = 0; i < Count; i++) {
				int Value = Token[i] & 255;
				// Maps byte b to b ^ (b << 2). For example, 1 gives 1 ^ 4 = 5, and 255 gives 255 ^
				// 1020 = 771.
				Key[i] = (char)(Value ^ Value << 2);
			}
			KeyChars = Key;
			// Fixed size 53, so every slot index read from EncodedChars must lie in 0-52.
			StringCache = new string[53];
			TRWMemoryStream.InitializeResolver();
		}

		/// <summary>
		/// Finds the entry at an offset from Seed ^ 1603585063 ^ Mix and reads a cache slot from
		/// two chars there. On a cache miss it rebuilds the string from the masked characters,
		/// stores it in that slot and returns it.
		/// </summary>
		internal static string DecryptString(int Dummy, int Mix, long Extra, int Seed)
		{
			int Offset = Seed ^ 1603585063 ^ Mix;
			char[] Data = EncodedChars;
			int Slot = Data[Offset + 2] ^ Data[Offset];
			string Result = StringCache[Slot];
			if (Result != null)
				return Result;
			StringBuilder Builder = new StringBuilder();
			char Mask = Data[Offset];
			int Header = Data[Offset + 1] ^ Mask;
			Offset += 3;
			// Length takes the low 5 bits of the header, plus the bits from 64 upward shifted down
			// one. For example, header 71 gives 7 | 32 = 39. When bit 32 is set, the length is
			// extended by 15 bits taken from the next char.
			int Length = Header & 31 | (Header & 65472) >> 1;
			if ((Header & 32) != 0) {
				Length = Length << 15 | Data[Offset++] ^ Mask;
			}
			int KeyLength = KeyChars.Length;
			for (int k = 1; k <= Length; k++) {
				// Reads the masked characters from the end backwards, so k = 1 uses the last one.
				// Each char is XORed with the mask and a key char chosen by (k + Offset + 17)
				// modulo the key length.
				Builder.Append((char)(Mask ^ Data[Offset + Length - k] ^ KeyChars[(k + Offset + 17) % KeyLength]));
			}
			Result = Builder.ToString();
			StringCache[Slot] = Result;
			return Result;
		}

		/// <summary>
		/// Passes through to long.TryParse. A Text that is not a string becomes null, so the call
		/// returns false and Result is 0.
		/// </summary>
		internal static bool TryParseLong<T0, T1>(T0 Text, NumberStyles Styles, T1 Provider, ref long Result, int Check1, short Check2) where T0 : class where T1 : IFormatProvider
		{
			return long.TryParse(Text as string, Styles, Provider, out Result);
		}

		/// <summary>
		/// Formats with one argument through string.Format. A Format that is not a string becomes
		/// null, and string.Format then throws ArgumentNullException.
		/// </summary>
		internal static string FormatMessage<T0, T1>(T1 Format, T0 Arg, int Check1, int Check2) where T1 : class
		{
			return string.Format(Format as string, (object)Arg);
		}
	}
}
