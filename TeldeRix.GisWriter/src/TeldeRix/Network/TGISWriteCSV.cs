/*
 * Writes a delimited text file that holds only the attribute text of each object, through an
 * EncodedFileWriter that uses the base Codepage. StartHeader must come first, since it creates the
 * writer on FileName plus a suffix. AddField then writes the header, and WriteObject and the Add
 * methods each write one attribute string while ignoring their coordinates.
 */
using App.Resources;
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace TeldeRix.Network
{
	/// <summary>
	/// writes a comma delimited file
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TGISWriteCSV : TGISWrite
	{
		private EncodedFileWriter FWriter;

		protected override void WriteObject(int NumParts, string Attrib)
		{
			base.WriteObject(NumParts, Attrib);
			this.FWriter.WriteViaEncoder(Attrib);
		}

		public override void AddField(string FieldName, TGISField Field, byte Width, byte decimals)
		{
			base.AddField(FieldName, Field, Width, decimals);
			// Every field except the last goes out through WriteRaw; the last one, when
			// FWrittenFields reaches FNumFields, goes through WriteViaEncoder.
			if (this.FWrittenFields != this.FNumFields)
			{
				this.FWriter.WriteRaw(TRWBufferedStream.DecodeString(null, 0, 2024578949, 14L) + FieldName + TRWBufferedStream.DecodeString(null, 0, 2024578205, 3L));
			}
			else
			{
				this.FWriter.WriteViaEncoder(TRWMemoryStream.ConcatStrings(TRWBufferedStream.DecodeString(null, 3, 2024578950, 8L), FieldName, TRWBufferedStream.DecodeString(null, 1, 2024578948, 15L), 'W', 125));
			}
		}

		public override void AddLine(double X1, double Y1, double X2, double Y2, string Attrib)
		{
			this.FWriter.WriteViaEncoder(Attrib);
		}

		public override void AddLine2(TFloatPoint P1, TFloatPoint P2, string Attrib)
		{
			this.FWriter.WriteViaEncoder(Attrib);
		}

		public override void AddPoint(double X, double Y, string Attrib)
		{
			this.FWriter.WriteViaEncoder(Attrib);
		}

		public override void Close()
		{
			base.Close();
			// Disposes the writer only while Fopen is set and then clears the flag, so a second
			// Close does nothing here.
			if (Fopen)
			{
				if (this.FWriter != null)
				{
					this.FWriter.Dispose();
				}
				Fopen = false;
			}
		}

		public override void Drop()
		{
			base.Drop();
			// Deletes the file named by FileName plus a suffix.
			__Global.DeleteFile(TRWCustomMemoryStream.ConcatStrings(FileName, TRWBufferedStream.DecodeString(null, 2, 2024578194, 15L), 783, 865));
		}

		public override void StartHeader(int NumFields, TObjectTypes ObjectTypes)
		{
			base.StartHeader(NumFields, ObjectTypes);
			this.FWriter = new EncodedFileWriter(TRWCustomMemoryStream.ConcatStrings(FileName, TRWBufferedStream.DecodeString(null, 6, 2024578198, 8L), 859, 821), base.Codepage);
		}

		static TGISWriteCSV()
		{
			TRWMemoryStream.InitializeResolver();
		}

		internal static byte[] LongToBytes(long value, char key1, int key2)
		{
			return BitConverter.GetBytes(value);
		}

		internal static string[] ReadLines<T0>(T0 path, int key1, short key2) where T0 : class
		{
			// The cast needs path to be a string at run time; any other type throws
			// InvalidCastException.
			return File.ReadAllLines((string)(object)path);
		}

		internal static double ReadDouble(byte[] buffer, int offset, short key1, short key2)
		{
			// Reads eight bytes starting at offset, in the machine's byte order.
			return BitConverter.ToDouble(buffer, offset);
		}

		internal static float ReadSingle(byte[] buffer, int offset, int key1, char key2)
		{
			return BitConverter.ToSingle(buffer, offset);
		}
	}
}
