/*
 * Defines the style, field and record structures and the abstract writer base that every output
 * format derives from, with GetGISObject choosing the concrete writer. A caller is expected to
 * call StartHeader, then AddField once per field, then for each object AddObject followed by that
 * many AddSection calls, and finally Close. When OptimizePLinesSections is on, the parts of a
 * multi-part polyline are buffered in FSegments, and parts that join end to start are merged. The
 * whole object is written only after its last part arrives.
 */
using System;
using System.Collections.Generic;
using System.Text;

using telderix.mitab;

namespace TeldeRix.Network
{
	#region Common Structures
	public struct TMIBrush
	{
		public int pattern;
		public int fg_color;
		public int bg_color;
	}

	public struct TMIPen
	{
		public int Width;
		public int pattern;
		public int Color;
	}

	public struct TMISymbol
	{
		public int Shape;
		public int Color;
		public int Size;
	}

	public struct TFieldInfo
	{
		public TGISField FieldType;
		public Byte Width;
		public Byte decimals;
		public string Name;
	}

	/// <summary>
	/// One record: Attr holds attribute values, and Coord holds one point array per part.
	/// </summary>
	public struct TRec
	{
		public object[] Attr;

		public TFloatPoint[][] Coord;
	}
	#endregion //Common Structures

	#region TGISArray
	public class TGISArray
	{
		public TObjectTypes OT;

		public TFloatRect MBR;

		public TFieldInfo[] Field;

		public TRec[] Rec;

		#region public fields
		public int RecCount;
		#endregion public fields

		#region public methods
		/// <summary>
		/// Drops the point and attribute references of the first RecCount records, then resets the
		/// count and both arrays, so RecCount must not exceed Rec.Length.
		/// </summary>
		public void Clear()
		{
			int I;

			for (I = 0; I <= RecCount - 1; I++)
			{
				this.Rec[I].Attr = null;
				this.Rec[I].Coord = null;
			}
			this.RecCount = 0;
			this.Rec = null;
			this.Field = null;
		}
		#endregion public methods
	}
	#endregion //TGISArray

	#region TGISWrite
	public abstract partial class TGISWrite : IDisposable
	{
		#region PrivateFields
		protected Encoding FCodepage;
		protected Encoding FEncoding;
		protected string FAttrib;
		protected TFieldInfo[] FFieldInfo;
		/// <summary>
		/// FFreeIndex is the next unused slot in FSegments, and FFreeItems is how many allocated
		/// slots remain after it.
		/// </summary>
		protected int FFreeIndex;
		protected int FFreeItems;
		protected int[] FIndexArray;
		protected TFloatPointArrayEx FLine;
		protected int FNumFields;
		protected int FNumParts;
		protected TFloatPointArrayEx FPoint;
		protected TObjectTypes FObjectTypes;
		/// <summary>
		/// Number of parts left once StoreSection has merged joined parts; it is the part count
		/// passed to WriteObject on flush.
		/// </summary>
		protected int FOptimizedParts;
		protected bool FOptimizePLinesSections;
		protected TFloatPointArrayEx[] FSegments;
		protected List<string> FSL;
		protected int MITAB_LoadErr;
		protected int FWrittenFields;
		protected int FWrittenParts;
		protected int FWrittenRecords;
		protected bool Fopen;
		#endregion //PrivateFields

		public TMIBrush Brush;
		public string CoordSys;
		public bool CompactMIF;
		public Int32 epsg;
		public string FileName;
		public Double GreatCircleDist;
		public TMIPen Pen;
		public string PRJ;
		public TMISymbol Symbol;
		public TGISArray TGA;

		internal IntPtr NativeHandle;
		internal bool IsPolygonOpen;

		/// <summary>
		/// Runs once per type: a native library version that differs from the expected one records
		/// -4, any exception from the call records -1, and a match records 0, which MITAB_supported
		/// checks.
		/// </summary>
		static TGISWrite()
		{
			try
			{
				if (MiApi.mitab_c_getlibversion() != __Global.Libversion)
				{
					__Global.MITAB_LoadErr = -4;
				}
				else
				{
					__Global.MITAB_LoadErr = 0;
				}
			}
			catch (Exception)
			{
				__Global.MITAB_LoadErr = -1;
			}
		}

		protected TGISWrite()
		{
			Pen = __Global.PenDefault;
			Brush = __Global.BrushDefault;
			Symbol = __Global.SymbolDefault;
			CoordSys = __Global.cCoordSys;
			epsg = __Global.cEPSG;
			PRJ = __Global.cPRJ;
			// Reusable two-point buffer for AddLine and the AddSection2/3 helpers, so no array is
			// allocated per line.
			FLine.Pnt = new TFloatPoint[2];
			FLine.Count = 2;
		}

		#region abstract methods
		public abstract void AddPoint(double X, double Y, string Attrib);
		#endregion //abstract methods

		#region methods
		protected virtual void StoreObject(int NumParts, string Attrib)
		{
			FNumParts = NumParts;
			FOptimizedParts = NumParts;
			FAttrib = Attrib;
			FWrittenParts = 0;
		}

		protected virtual void WriteObject(int NumParts, string Attrib)
		{
			FNumParts = NumParts;
			FWrittenParts = 0;
		}

		protected virtual void WriteSection(int Index, ref TFloatPointArrayEx Segments)
		{
			FWrittenParts = checked(FWrittenParts + 1);
		}

		protected void SetCodePage(Encoding value)
		{
			this.FCodepage = value;
			this.FEncoding = value;
		}

		/// <summary>
		/// MITAB falls back to MIF when the native library is not loaded, and any format not
		/// matched below also yields a MIF writer.
		/// </summary>
		public static TGISWrite GetGISObject(TGISFormat Inp)
		{
			TGISWrite result;
			if (Inp == TGISFormat.MITAB && __Global.IsMITABLoaded())
			{
				result = new TGISWriteMITAB();
			}
			else if (Inp == TGISFormat.GML2)
			{
				result = new TGISWriteGML2();
			}
			else if (Inp == TGISFormat.KML2)
			{
				result = new TGISWriteKML2();
			}
			else if (Inp == TGISFormat.Array)
			{
				result = new TGISWriteArray();
			}
			else if (Inp == TGISFormat.SHP)
			{
				result = new TGISWriteSHP();
			}
			else if (Inp == TGISFormat.CSV)
			{
				result = new TGISWriteCSV();
			}
			else if (Inp == TGISFormat.DBF)
			{
				result = new TGISWriteDBF();
			}
			else
			{
				result = new TGISWriteMIF();
			}
			return result;
		}

		/// <summary>
		/// Drops repeated consecutive points while OptimizePLinesSections is on.
		/// </summary>
		protected void Optimize(ref TFloatPointArrayEx Segments)
		{
			if (!OptimizePLinesSections || Segments.Count < 2)
			{
				return;
			}
			// Compacts in place, keeping a point only if it differs from the last kept one, e.g.
			// A,A,B,B,A becomes A,B,A with Count 3; the caller's array and Count are changed
			// through ref.
			int n = 1;
			for (int i = 1; i < Segments.Count; i++)
			{
				if (Segments.Pnt[i] != Segments.Pnt[n - 1])
				{
					Segments.Pnt[n++] = Segments.Pnt[i];
				}
			}
			Segments.Count = n;
		}

		/// <summary>
		/// Buffers one part of the pending object; a part that starts where the previous one ends
		/// is merged into it, which reduces FOptimizedParts.
		/// </summary>
		protected void StoreSection(ref TFloatPointArrayEx SegList)
		{
			checked
			{
				FWrittenParts++;
				int start = 0;
				int slot = FFreeIndex - 1;
				// Merging is skipped for the first part of an object, e.g. parts [A,B] then [B,C]
				// become one slot [A,B,C], with the shared B stored once and FOptimizedParts going
				// from 2 to 1.
				if (FWrittenParts > 1 && slot >= 0 && SegList.Count > 0 && FSegments[slot].Pnt[FSegments[slot].Count - 1] == SegList.Pnt[0])
				{
					start = 1;
					FOptimizedParts--;
				}
				else
				{
					// The slot array grows four entries at a time; a slot being reused from an
					// earlier object gets a fresh empty point array here.
					if (FFreeItems == 0)
					{
						__Global.SetLength(ref FSegments, FFreeIndex + 4);
						FFreeItems = FSegments.Length - FFreeIndex;
					}
					slot = FFreeIndex++;
					FFreeItems--;
					FSegments[slot].Pnt = new TFloatPoint[0];
					FSegments[slot].Count = 0;
				}
				int count = FSegments[slot].Count;
				__Global.SetLength(ref FSegments[slot].Pnt, count + SegList.Count - start);
				Array.Copy(SegList.Pnt, start, FSegments[slot].Pnt, count, SegList.Count - start);
				FSegments[slot].Count = count + SegList.Count - start;
			}
		}

		public virtual void StartHeader(int NumFields, TObjectTypes ObjectTypes)
		{
			FNumFields = NumFields;
			FObjectTypes = ObjectTypes;
			// One slot more than the fields, since AddField fills from index 1.
			FFieldInfo = new TFieldInfo[NumFields + 1];
			FWrittenFields = 0;
			FWrittenRecords = 0;
			FNumParts = 0;
			FWrittenParts = 0;
			Fopen = true;
		}

		#endregion //methods

		#region public methods
		public virtual void Dispose()
		{
		}

		public virtual void AddField(string FieldName, TGISField Field, byte Width, byte decimals)
		{
			checked
			{
				// Pre-incrementing fills indices 1 to NumFields; a call beyond NumFields throws,
				// because the array was sized by StartHeader.
				FWrittenFields++;
				FFieldInfo[FWrittenFields].FieldType = Field;
				FFieldInfo[FWrittenFields].Width = Width;
				FFieldInfo[FWrittenFields].decimals = decimals;
				FFieldInfo[FWrittenFields].Name = FieldName;
			}
		}

		public virtual void AddLine(double X1, double Y1, double X2, double Y2, string Attrib)
		{
			if (FObjectTypes != TObjectTypes.Polylines)
			{
				return;
			}
			// Only polyline layers take lines; on other layers the call does nothing, and each
			// line becomes its own one-part object.
			AddObject(1, Attrib);
			FLine.Pnt[0].x = X1;
			FLine.Pnt[0].y = Y1;
			FLine.Pnt[1].x = X2;
			FLine.Pnt[1].y = Y2;
			FLine.Count = 2;
			AddSection(0, ref FLine);
		}

		public virtual void AddLine2(TFloatPoint P1, TFloatPoint P2, string Attrib)
		{
			if (FObjectTypes != TObjectTypes.Polylines)
			{
				return;
			}
			AddObject(1, Attrib);
			FLine.Pnt[0] = P1;
			FLine.Pnt[1] = P2;
			FLine.Count = 2;
			AddSection(0, ref FLine);
		}

		public virtual void AddObject(int NumParts, string Attrib)
		{
			// Only multi-part polylines are buffered; single-part objects and other types go
			// straight to WriteObject.
			if (OptimizePLinesSections && NumParts > 1 && FObjectTypes == TObjectTypes.Polylines)
			{
				StoreObject(NumParts, Attrib);
			}
			else
			{
				WriteObject(NumParts, Attrib);
			}
		}

		public void AddPoint2(TFloatPoint P, string Attrib)
		{
			AddPoint(P.x, P.y, Attrib);
		}

		public void AddSection(int Index, ref TFloatPointArrayEx SegList)
		{
			checked
			{
				// Polygon rings must be passed open, without repeating the first point, and
				// otherwise an exception is thrown.
				if (FObjectTypes == TObjectTypes.Polygons && SegList.Pnt[SegList.Count - 1] == SegList.Pnt[0])
				{
					throw new Exception("Closed polygon submitted (not allowed.)");
				}
				if (OptimizePLinesSections && FNumParts > 1 && FObjectTypes == TObjectTypes.Polylines)
				{
					StoreSection(ref SegList);
					if (FNumParts == FWrittenParts)
					{
						// All declared parts have arrived, so the merged parts are optimized and
						// written under the reduced part count.
						WriteObject(FOptimizedParts, FAttrib);
						for (int I = 0; I <= FOptimizedParts - 1; I++)
						{
							Optimize(ref FSegments[I]);
							WriteSection(0, ref FSegments[I]);
						}
						// Resetting the index keeps the allocated slots for the next object
						// instead of freeing them.
						FFreeItems = (FSegments != null) ? FSegments.Length : 0;
						FFreeIndex = 0;
					}
					return;
				}
				// Unbuffered path: each part is cleaned of consecutive duplicates and written at
				// once with its caller-given index.
				Optimize(ref SegList);
				WriteSection(Index, ref SegList);
			}
		}

		/// <summary>
		/// Adds a part to the object opened by the last AddObject, using the shared FLine buffer.
		/// </summary>
		public void AddSection2(int Index, double X1, double Y1, double X2, double Y2)
		{
			FLine.Pnt[0].x = X1;
			FLine.Pnt[0].y = Y1;
			FLine.Pnt[1].x = X2;
			FLine.Pnt[1].y = Y2;
			AddSection(Index, ref FLine);
		}

		public void AddSection3(int Index, TFloatPoint P1, TFloatPoint P2)
		{
			FLine.Pnt[0] = P1;
			FLine.Pnt[1] = P2;
			AddSection(Index, ref FLine);
		}

		public virtual void Close()
		{
			// Only releases the field table, so a new StartHeader is needed before writing fields
			// again.
			FFieldInfo = null;
		}

		public virtual void Drop()
		{
			Close();
		}

		public static bool MITAB_supported()
		{
			return __Global.MITAB_LoadErr == 0;
		}
		#endregion //public methods

		#region public properties
		public bool OptimizePLinesSections
		{
			get
			{
				return FOptimizePLinesSections;
			}
			set
			{
				if (FOptimizePLinesSections != value)
				{
					// The mode may only change between objects, when every declared part has been
					// written; mid-object it throws, because buffered and unbuffered parts would
					// mix.
					if (FNumParts == FWrittenParts)
					{
						FOptimizePLinesSections = value;
						return;
					}
					throw new Exception("TGISWriteMITAB.OptimizePLinesSections(set): poject is not in complete");
				}
			}
		}

		public int WrittenRecords
		{
			get
			{
				return FWrittenRecords;
			}
		}

		public Encoding Codepage
		{
			get
			{
				return FCodepage;
			}
			set
			{
				this.SetCodePage(value);
			}
		}
		#endregion  //public properties
	}
	#endregion //TGISWrite
}
