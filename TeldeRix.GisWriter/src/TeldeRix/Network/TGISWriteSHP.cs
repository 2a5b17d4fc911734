using System;
using System.IO;

namespace TeldeRix.Network
{
	/// <summary>
	/// Writes the ESRI shapefile set: geometry in .shp, its index in .shx, the projection in .prj
	/// and the attributes in .dbf through the base class.
	/// </summary>
	public class TGISWriteSHP : TGISWriteDBF
	{
		public class Bounds
		{
			public double MinX;
			public double MinY;
			public double MaxX;
			public double MaxY;
		}

		private TRWFileStream FShp;
		private TRWFileStream FShx;
		private Bounds FBox;
		private int FShapeType;
		private TFloatPointArrayEx[] FParts;

		/// <summary>
		/// Stand-in: the encoded text this decoder would give has no data in this build, so it
		/// returns an empty string.
		/// </summary>
		internal static string DecodeString(int Index, int Mix, string Text, int Seed)
		{
			return "";
		}

		internal static char CharAt<T0>(T0 Text, int Index, int Key1, char Key2) where T0 : class
		{
			return ((string)(object)Text)[Index];
		}

		private static void WriteBigEndian(TRWStream Stream, int Value)
		{
			byte[] b = BitConverter.GetBytes(Value);
			Array.Reverse(b);
			Stream.WriteBuffer(b, 4);
		}

		/// <summary>
		/// The 100-byte main header; file length and box are written again in Close.
		/// </summary>
		private void WriteMainHeader(TRWStream Stream)
		{
			Stream.Seek(0L, SeekOrigin.Begin);
			WriteBigEndian(Stream, 9994);
			for (int i = 0; i < 5; i++)
			{
				WriteBigEndian(Stream, 0);
			}
			WriteBigEndian(Stream, (int)(Stream.Size / 2));
			Stream.WriteInt32(1000);
			Stream.WriteInt32(FShapeType);
			bool empty = FBox.MinX > FBox.MaxX;
			Stream.WriteDouble(empty ? 0 : FBox.MinX);
			Stream.WriteDouble(empty ? 0 : FBox.MinY);
			Stream.WriteDouble(empty ? 0 : FBox.MaxX);
			Stream.WriteDouble(empty ? 0 : FBox.MaxY);
			for (int i = 0; i < 4; i++)
			{
				Stream.WriteDouble(0);
			}
		}

		private void Grow(TFloatPoint P)
		{
			FBox.MinX = Math.Min(FBox.MinX, P.x);
			FBox.MinY = Math.Min(FBox.MinY, P.y);
			FBox.MaxX = Math.Max(FBox.MaxX, P.x);
			FBox.MaxY = Math.Max(FBox.MaxY, P.y);
		}

		/// <summary>
		/// Appends one record to .shp and its offset and length to .shx; Content is the record
		/// without its 8-byte header.
		/// </summary>
		private void WriteRecord(TRWMemoryStream Content)
		{
			int words = (int)(Content.Size / 2);
			long offset = FShp.Size;
			FShp.Seek(0L, SeekOrigin.End);
			WriteBigEndian(FShp, (int)FNumRec);
			WriteBigEndian(FShp, words);
			FShp.CopyFrom(Content, 0L);
			Content.Dispose();
			FShx.Seek(0L, SeekOrigin.End);
			WriteBigEndian(FShx, (int)(offset / 2));
			WriteBigEndian(FShx, words);
		}

		public override void AddPoint(double X, double Y, string Attrib)
		{
			base.AddPoint(X, Y, Attrib);
			TRWMemoryStream content = new TRWMemoryStream();
			content.WriteInt32(1);
			content.WriteDouble(X);
			content.WriteDouble(Y);
			Grow(new TFloatPoint(X, Y));
			WriteRecord(content);
		}

		protected override void WriteObject(int NumParts, string Attrib)
		{
			base.WriteObject(NumParts, Attrib);
			FParts = new TFloatPointArrayEx[NumParts];
			// An object without parts is a null shape.
			if (NumParts == 0)
			{
				TRWMemoryStream content = new TRWMemoryStream();
				content.WriteInt32(0);
				WriteRecord(content);
			}
		}

		protected override void WriteSection(int Index, ref TFloatPointArrayEx Segments)
		{
			base.WriteSection(Index, ref Segments);
			// Rings are closed here, since AddSection takes polygon parts without their closing
			// point.
			int extra = FObjectTypes == TObjectTypes.Polygons ? 1 : 0;
			TFloatPointArrayEx part = new TFloatPointArrayEx();
			part.Count = Segments.Count + extra;
			part.Pnt = new TFloatPoint[part.Count];
			Array.Copy(Segments.Pnt, part.Pnt, Segments.Count);
			if (extra == 1)
			{
				part.Pnt[Segments.Count] = Segments.Pnt[0];
			}
			FParts[FWrittenParts - 1] = part;
			if (FWrittenParts < FNumParts)
			{
				return;
			}
			TFloatRect box = __Global.cFRneg;
			int numPoints = 0;
			foreach (TFloatPointArrayEx p in FParts)
			{
				for (int i = 0; i < p.Count; i++)
				{
					__Global.MBRupdate(ref box, p.Pnt[i]);
					Grow(p.Pnt[i]);
				}
				numPoints += p.Count;
			}
			TRWMemoryStream content = new TRWMemoryStream();
			content.WriteInt32(FShapeType);
			content.WriteDouble(box.xmin);
			content.WriteDouble(box.ymin);
			content.WriteDouble(box.xmax);
			content.WriteDouble(box.ymax);
			content.WriteInt32(FNumParts);
			content.WriteInt32(numPoints);
			int first = 0;
			foreach (TFloatPointArrayEx p in FParts)
			{
				content.WriteInt32(first);
				first += p.Count;
			}
			foreach (TFloatPointArrayEx p in FParts)
			{
				for (int i = 0; i < p.Count; i++)
				{
					content.WriteDouble(p.Pnt[i].x);
					content.WriteDouble(p.Pnt[i].y);
				}
			}
			WriteRecord(content);
		}

		public override void StartHeader(int NumFields, TObjectTypes ObjectTypes)
		{
			base.StartHeader(NumFields, ObjectTypes);
			FShapeType = ObjectTypes == TObjectTypes.otPoint ? 1 : ObjectTypes == TObjectTypes.Polygons ? 5 : 3;
			FBox = new Bounds { MinX = 1e38, MinY = 1e38, MaxX = -1e38, MaxY = -1e38 };
			FShp = new TRWFileStream(FileName + ".shp", __Global.fmCreate);
			FShx = new TRWFileStream(FileName + ".shx", __Global.fmCreate);
			WriteMainHeader(FShp);
			WriteMainHeader(FShx);
			File.WriteAllText(FileName + ".prj", PRJ);
		}

		public override void Close()
		{
			if (Fopen)
			{
				WriteMainHeader(FShp);
				WriteMainHeader(FShx);
				FShp.Dispose();
				FShx.Dispose();
			}
			base.Close();
		}

		public override void Drop()
		{
			base.Drop();
			__Global.DeleteFile(FileName + ".shp");
			__Global.DeleteFile(FileName + ".shx");
			__Global.DeleteFile(FileName + ".prj");
		}
	}
}
