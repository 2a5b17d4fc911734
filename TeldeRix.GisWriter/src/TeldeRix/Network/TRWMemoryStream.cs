namespace TeldeRix.Network
{
	using System;
	using System.IO;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Keeps its bytes in FStream, so Capacity and Write act directly on that stream's buffer.
	/// </summary>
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
			int a = FStream.Capacity;
			return a;
		}

		private void SetCapacity(int a)
		{
			FStream.Capacity = a;
		}

		protected virtual object Realloc(ref int NewCapacity)
		{
			object a;
			do {
				FStream.Capacity = NewCapacity;
				a = null;
			} while(false);
			return a;
		}

		protected internal override void WriteLine(String Value)
		{
			// The writer is flushed but not disposed, since disposing it would close FStream.
			StreamWriter a = new StreamWriter(FStream);
			a.WriteLine(Value);
			a.Flush();
		}

		public void Clear()
		{
			SetSize(0);
		}

		public void LoadFromStream(TRWStream Stream)
		{
			TRWMemoryStream a = this;
			// Clearing first makes the loaded data replace the old contents instead of being
			// merged with them.
			a.Clear();
			a.CopyFrom(Stream, 0);
		}

		public void LoadFromFile(String FileName)
		{
			TRWMemoryStream b = this;
			// The file stream is disposed only after a successful load; an exception while copying
			// leaves it open.
			TRWHandleStream a = new TRWFileStream(FileName, 32);
			b.LoadFromStream(a);
			a.Dispose();
		}

		public override int Write(byte[] Buffer, int Count)
		{
			int a;
			do {
				a = (int)FStream.Position;
				FStream.Write(Buffer, 0, Count);
			} while(false);
			// Returns the bytes actually written, measured by the position change; checked throws
			// once positions pass int range.
			a = checked((int)FStream.Position - a);
			return a;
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

		internal static int ClampValue(int first, int second, int check1, int check2)
		{
			return Math.Max(first, second);
		}

		internal static string ConcatStrings<T0, T1, T2>(T0 first, T1 second, T2 third, char check1, int check2) where T0 : class where T1 : class where T2 : class
		{
			return string.Concat((string)(object)first, (string)(object)second, (string)(object)third);
		}
	}
}
