namespace TeldeRix.Network
{
	using System;
	using System.IO;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Wraps a Stream it may or may not own; the OwnsStream flag decides whether Dispose closes it.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TRWNetStream : TRWStream
	{
		private BitSetHelpers.MiscHelpers.StreamHolder holder = new BitSetHelpers.MiscHelpers.StreamHolder();

		internal static void WriteTextTo<T0, T1>(T1 writer, T0 text, char key1, int key2) where T0 : class where T1 : System.IO.TextWriter
		{
			writer.WriteLine((string)(object)text);
		}

		protected internal override String ReadLine()
		{
			// One reader is kept across calls because it buffers ahead, and a new reader would
			// lose that buffered data.
			if (reader == null)
				reader = new StreamReader(holder.Stream);
			return reader.ReadLine();
		}

		protected internal override void WriteLine(String Value)
		{
			// A new writer is created on every call; only Flush is called, which leaves the
			// wrapped stream open.
			TextWriter Writer = new StreamWriter(holder.Stream);
			Writer.WriteLine(Value);
			Writer.Flush();
		}

		protected override void SetSize(long NewSize)
		{
			holder.Stream.SetLength(NewSize);
		}

		public TRWNetStream(Stream AStream, bool OwnsStream)
		{
			holder.Stream = AStream;
			// Only owned streams are closed and disposed in Dispose.
			ownsWrappedStream = OwnsStream;
		}

		public override int Read(ref byte[] Buffer, int Count)
		{
			return holder.Stream.Read(Buffer, 0, Count);
		}

		public override int Write(byte[] Buffer, int Count)
		{
			int Start = holder.Stream.CanSeek ? (int)holder.Stream.Position : 0;
			holder.Stream.Write(Buffer, 0, Count);
			// A stream without a position, such as a network stream, writes all Count bytes or
			// throws. The int casts mean positions past int range overflow, and the checked
			// subtraction then throws.
			return holder.Stream.CanSeek ? checked((int)holder.Stream.Position - Start) : Count;
		}

		public override long Seek(long Offset, SeekOrigin Origin)
		{
			return holder.Stream.Seek(Offset, Origin);
		}

		public override void Dispose()
		{
			if (ownsWrappedStream && holder.Stream != null)
			{
				holder.Stream.Flush();
				holder.Stream.Close();
				if (reader != null)
				{
					reader.Close();
				}
				if (holder.Stream != null)
					holder.Stream.Dispose();
			}
			// Cleared in every case, so this object no longer refers to a stream it does not own.
			holder.Stream = null;
			base.Dispose();
		}
	}
}
