/*
 * Wraps the inherited FStream as an in-memory stream. Capacity is read and set directly on
 * FStream. Loading clears the size to zero, then copies a source stream or file in from offset 0.
 */
namespace TeldeRix.Network
{
	using System;
	using System.IO;
	using System.Runtime.InteropServices;

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TRWMemoryStream : TRWCustomMemoryStream
	{

		protected int Capacity
		{
			get { return GetCapacity(); }
			set { SetCapacity(value); }
		}


		private int GetCapacity()
		{
			return FStream.Capacity;
		}

		private void SetCapacity(int Value)
		{
			FStream.Capacity = Value;
		}

		/// <summary>
		/// Sets FStream's capacity to NewCapacity, leaves NewCapacity unchanged and always returns
		/// null.
		/// </summary>
		protected virtual object Realloc(ref int NewCapacity)
		{
			FStream.Capacity = NewCapacity;
			return null;
		}

		protected internal override void WriteLine(String Value)
		{
			// The writer is flushed but not disposed, because disposing a StreamWriter would also
			// close FStream.
			StreamWriter Writer = new StreamWriter(FStream);
			Writer.WriteLine(Value);
			Writer.Flush();
		}

		public void Clear()
		{
			SetSize(0);
		}

		public void LoadFromStream(TRWStream Stream)
		{
			Clear();
			CopyFrom(Stream, 0);
		}

		public void LoadFromFile(String FileName)
		{
			TRWHandleStream Source = new TRWFileStream(FileName, __Global.fmOpenRead | __Global.fmShareDenyWrite);
			LoadFromStream(Source);
			Source.Dispose();
		}

		public override int Write(byte[] Buffer, int Count)
		{
			// The count is the change in position: starting at 10 and writing 4 bytes gives 14 -
			// 10 = 4.
			int Start = (int)FStream.Position;
			FStream.Write(Buffer, 0, Count);
			return checked((int)FStream.Position - Start);
		}

		public TRWMemoryStream()
		{
		}

		/// <summary>
		/// Sets up the resolver once per type; this build has nothing to resolve.
		/// </summary>
		internal static void InitializeResolver()
		{
		}

		internal static int MaxValue(int first, int second, int check1, int check2)
		{
			return Math.Max(first, second);
		}

		internal static string ConcatStrings<T0, T1, T2>(T0 first, T1 second, T2 third, char check1, int check2) where T0 : class where T1 : class where T2 : class
		{
			// Each argument is cast to string, so a non-string argument throws
			// InvalidCastException.
			return string.Concat((string)(object)first, (string)(object)second, (string)(object)third);
		}
	}
}
