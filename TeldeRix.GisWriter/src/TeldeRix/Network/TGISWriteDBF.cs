/*
 * Writes the attribute table of a GIS export as a dBase file named FileName plus ".DBF", alongside
 * what the base writer produces. StartHeader creates the file and sizes its header for the field
 * count. Each AddField then fills one 32-byte descriptor and updates the record length. Each
 * written object or point appends one fixed-width record through DBF_Attribute. Close writes the
 * end marker and then the record count into the header, so the count is right only after Close
 * runs; Drop deletes the file.
 */
using System;
using System.IO;
using System.Text;
namespace TeldeRix.Network
{
	public class TGISWriteDBF : TGISWrite
	{
		/// <summary>The .mid and .mif writers of a MIF file set.</summary>
		internal struct FieldPair
		{
			internal Resources.EncodedFileWriter Mid;
			internal Resources.EncodedFileWriter Mif;
		}

		/// <summary>
		/// Records written so far; Close stores this value at header offset 4.
		/// </summary>
		protected uint FNumRec;
		protected TRWFileStream FOutDBF;
		/// <summary>
		/// Record length in bytes: it starts at 1 for the deletion-flag byte that opens each record
		/// and grows by each field's width.
		/// </summary>
		protected ushort FTotalWidth;
		/// <summary>
		/// Splits the delimited attribute string and writes one record: a space as the deletion
		/// flag, then each field padded or formatted to exactly its declared width. Values missing
		/// from the end of the string are treated as empty.
		/// </summary>
		protected void DBF_Attribute(string Attrib)
		{
			byte[] buf = new byte[__Global.cMaxWidth];
			FNumRec = checked(FNumRec + 1u);
			FWrittenRecords = checked(FWrittenRecords + 1);
			buf[0] = 32;
			FOutDBF.WriteByte(32);
			FSL = __Global.DelimitedSplit(Attrib);
			for (int i = 1; i <= FNumFields; i = checked(i + 1))
			{
				IComparable FieldValue;
				if (i <= FSL.Count)
				{
					FieldValue = FSL[checked(i - 1)];
				}
				else
				{
					FieldValue = "";
				}
				switch (FFieldInfo[i].FieldType)
				{
					case AttributeDataType.Character:
					case AttributeDataType.Memo:
						{
							string text = (string)FieldValue;
							// Text is left-justified and cut to the field width: "Harbour" in a
							// width-4 field gives "Harb", and in a width-10 field gives "Harbour"
							// plus three spaces.
							int NumChars = Math.Min(text != null ? text.Length : 0, FFieldInfo[i].Width);
							byte[] theString = FEncoding.GetBytes(text);
							for (int n = 1; n <= NumChars; n = checked(n + 1))
							{
								buf[checked(n - 1)] = theString[n - 1];
							}
							for (int n = checked(NumChars + 1); n <= FFieldInfo[i].Width; n = checked(n + 1))
							{
								buf[checked(n - 1)] = 32;
							}
							break;
						}
					case AttributeDataType.Integer:
					case AttributeDataType.Numeric:
						{
							string text = FieldValue as string;
							int NumChars = Math.Min(text != null ? text.Length : 0, FFieldInfo[i].Width);
							// Numbers are right-justified: "42" in a width-5 field gives three
							// spaces followed by "42".
							int padding = checked(FFieldInfo[i].Width - NumChars);
							checked
							{
								for (int n = 1; n <= padding; n = n + 1)
								{
									buf[n - 1] = 32;
								}
								for (int n = 1; n <= NumChars; n = n + 1)
								{
									buf[n + (FFieldInfo[i].Width - NumChars) - 1] = (byte)text[n - 1];
								}
								break;
							}
						}
					case AttributeDataType.Date:
					case AttributeDataType.Currency:
					case AttributeDataType.DMCCoord:
						{
							string text = FieldValue as string;
							int Length = text != null ? text.Length : 0;
							checked
							{
								// These values are copied only when their length equals the width
								// exactly; any other value becomes a blank field.
								if (Length == FFieldInfo[i].Width)
								{
									for (int n = 1; n <= FFieldInfo[i].Width; n = n + 1)
									{
										buf[n - 1] = (byte)text[n - 1];
									}
								}
								else
								{
									for (int n = 1; n <= FFieldInfo[i].Width; n = n + 1)
									{
										buf[n - 1] = 32;
									}
								}
								break;
							}
						}
					case AttributeDataType.Double:
						{
							double x = __Global.Strtofloat2(FieldValue as string);
							// DecFormat returns the whole formatted field, and it replaces the
							// buffer.
							buf = __Global.DecFormat(FFieldInfo[i].Width, FFieldInfo[i].decimals, x);
							break;
						}
					case AttributeDataType.Logic:
						{
							// Stores 'T' or 'F' in the field's single byte.
							if (__Global.StrToBool((string)FieldValue))
							{
								buf[0] = 84;
							}
							else
							{
								buf[0] = 70;
							}
							break;
						}
				}
				// Only the first Width bytes of the buffer belong to this field.
				FOutDBF.Write(buf, FFieldInfo[i].Width);
			}
		}
		protected override void WriteObject(int NumParts, string Attrib)
		{
			// The base geometry is written first, then its attribute record.
			base.WriteObject(NumParts, Attrib);
			DBF_Attribute(Attrib);
		}
		public override void AddPoint(double X, double Y, string Attrib)
		{
			DBF_Attribute(Attrib);
		}
		public override void Close()
		{
			base.Close();
			if (Fopen)
			{
				// 0x1A marks the end of the dBase data; the record count is then written at offset
				// 4.
				FOutDBF.WriteByte(26);
				FOutDBF.Seek(4L, SeekOrigin.Begin);
				FOutDBF.WriteUInt32(FNumRec);
				if (FOutDBF != null)
				{
					FOutDBF.Dispose();
				}
			}
			// This is cleared even when the file was not open, so a second Close skips the DBF
			// steps.
			Fopen = false;
		}
		public override void Drop()
		{
			base.Drop();
			__Global.DeleteFile(FileName + ".DBF");
		}
		/// <summary>
		/// Writes the field's 32-byte descriptor and the new record length, and leaves the stream
		/// at the first record.
		/// </summary>
		public override void AddField(string FieldName, TGISField Field, byte Width, byte decimals)
		{
			// The record buffer holds at most cMaxWidth bytes a field.
			if (Width > __Global.cMaxWidth)
			{
				Width = __Global.cMaxWidth;
			}
			if (Width == 0)
			{
				switch (Field)
				{
					case TGISField.gfChar: Width = __Global.cMaxWidth; break;
					case TGISField.gfInteger: Width = 11; break;
					case TGISField.gfSmallInt: Width = 6; break;
					case TGISField.gfDate: Width = 8; break;
					case TGISField.gfLogical: Width = 1; break;
					case TGISField.gfTime: Width = 9; break;
					case TGISField.gfDateTime: Width = 17; break;
					case TGISField.gfMemo: Width = 10; break;
					default: Width = 19; break;
				}
				if (Field == AttributeDataType.Double && decimals == 0)
				{
					decimals = 11;
				}
			}
			// Types the record writer has no case for are stored as text or as integers, so
			// their values still land in the record.
			if (Field == TGISField.gfDateTime || Field == TGISField.gfTime || Field == TGISField.gfVarchar)
			{
				Field = AttributeDataType.Character;
			}
			else if (Field == TGISField.gfSmallInt)
			{
				Field = AttributeDataType.Integer;
			}
			base.AddField(FieldName, Field, Width, decimals);
			// Descriptor layout: the ASCII name in the first bytes (at most 10 characters, rest
			// zero), the type letter at 11, the width at 16 and the decimal count at 17.
			byte[] descriptor = new byte[32];
			byte[] name = Encoding.ASCII.GetBytes(FieldName);
			Array.Copy(name, descriptor, Math.Min(name.Length, 10));
			descriptor[11] = (byte)(Field == AttributeDataType.Character ? 'C' : Field == AttributeDataType.Memo ? 'M'
				: Field == AttributeDataType.Date ? 'D' : Field == AttributeDataType.Logic ? 'L'
				: Field == AttributeDataType.Double ? 'F' : Field == AttributeDataType.Currency ? 'Y' : 'N');
			descriptor[16] = Width;
			descriptor[17] = decimals;
			checked
			{
				// The descriptor goes at 32 times FWrittenFields. The record length at offset 10
				// is then updated, and the stream moves to where the first record starts.
				FOutDBF.Seek(32 * FWrittenFields, SeekOrigin.Begin);
				FOutDBF.WriteBuffer(descriptor, 32);
				FTotalWidth += Width;
				FOutDBF.Seek(10L, SeekOrigin.Begin);
				FOutDBF.WriteUInt16(FTotalWidth);
				FOutDBF.Seek(32 * (FNumFields + 1) + 1, SeekOrigin.Begin);
			}
		}

		public override void StartHeader(int NumFields, TObjectTypes ObjectTypes)
		{
			base.StartHeader(NumFields, ObjectTypes);
			FOutDBF = new TRWFileStream(FileName + ".DBF", __Global.fmCreate);
			// Header byte 0 is the dBase version byte; bytes 1 to 3 hold the creation date as
			// years since 1900, month and day.
			uint LanguageDriver = 3u;
			FOutDBF.WriteByte((byte)LanguageDriver);
			DateTime ToDay = DateTime.Now;
			checked
			{
				ushort Year = (ushort)(ToDay.Year - 1900);
				ushort Month = (ushort)ToDay.Month;
				ushort Day = (ushort)ToDay.Day;
				FOutDBF.WriteByte((byte)Year);
				FOutDBF.WriteByte((byte)Month);
				FOutDBF.WriteByte((byte)Day);
				// The header length covers the 32-byte file header, one 32-byte descriptor per
				// field and a terminator byte, using FNumFields as set by the base call; three
				// fields give 32*4+1 = 129.
				ushort HeaderLength = (ushort)(32 * (FNumFields + 1) + 1);
				FOutDBF.Seek(8L, SeekOrigin.Begin);
				FOutDBF.WriteUInt16(HeaderLength);
				FOutDBF.Seek(29L, SeekOrigin.Begin);
				// Byte 29 is the language driver, derived from the output encoding's code page.
				FOutDBF.WriteByte(__Global.CodePage2LangID((ushort)FEncoding.CodePage));
				FOutDBF.Seek(32 * (FNumFields + 1), SeekOrigin.Begin);
				// 0x0D ends the descriptor array.
				FOutDBF.WriteByte(13);
				FTotalWidth = 1;
			}
		}
	}
}
