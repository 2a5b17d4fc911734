/*
 * Holds data in a System.IO.MemoryStream created by the constructor and sends Read, Seek, SetSize
 * and ReadLine to it, so they share one buffer and one position. SaveToFile creates a file and
 * copies this stream into it through SaveToStream. Memory and Stream expose the buffer and the
 * stream object directly. The static generic methods are thin wrappers over BitConverter, string,
 * Random and stream calls.
 */
namespace TeldeRix.Network {
	using System;

	using System.IO;

	using System.Runtime.InteropServices;

	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public abstract class TRWCustomMemoryStream : TRWStream {
		protected System.IO.MemoryStream FStream;

		/// <summary>
		/// BitConverter returns the two bytes in the machine's byte order, so on a little-endian
		/// host 0x1234 yields {0x34, 0x12}.
		/// </summary>
		internal static byte[] GetUInt16Bytes(ushort value, int check1, char check2) {
			return System.BitConverter.GetBytes(value);
		}

		/// <summary>
		/// GetBuffer returns the stream's own array, not a copy, and that array can be longer than
		/// Length because it includes unused capacity.
		/// </summary>
		private byte[] GetMemory() {
			return TRWHandleStream.GetMemoryBytes<System.IO.MemoryStream>(FStream, 630, 'Ƞ');
		}

		protected override void SetSize(long NewSize) {
			global::BitSetHelpers.StreamHelpers.TruncateStream<System.IO.MemoryStream>(FStream, NewSize, '\u00A0', '\u0095');
		}

		/// <summary>
		/// One StreamReader is kept across calls, since it reads ahead in blocks and a new reader
		/// would lose the lines it had buffered.
		/// </summary>
		protected internal override string ReadLine() {
			// Seek does not reset this reader, so after a seek it can still return text it
			// buffered before the seek.
			if (reader == null)
				reader = new System.IO.StreamReader(FStream);
			return TGISWriteMITAB.ReadLineFrom<System.IO.StreamReader>(reader, 'c', 95);
		}

		public TRWCustomMemoryStream() {
			FStream = new System.IO.MemoryStream();
		}

		public override int Read(ref byte[] Buffer, int Count) {
			return global::BitSetHelpers.StringLookup.ReadFromStream<System.IO.MemoryStream>(FStream, Buffer, 0, Count, 337, 369);
		}

		public override long Seek(long Offset, SeekOrigin Origin) {
			return SeekMemory<System.IO.MemoryStream>(FStream, Offset, Origin, 37, 94);
		}

		public void SaveToStream(TRWStream aStream) {
			aStream.CopyFrom(this, 0L);
		}

		public void SaveToFile(string FileName) {
			// fmCreate makes the file stream create or truncate the target and open it for read and
			// write.
			TRWFileStream fileStream = new TRWFileStream(FileName, __Global.fmCreate);
			try {
				SaveToStream(fileStream);
			} finally {
				fileStream.Dispose();
			}
		}

		public byte[] Memory {
			get {
				return GetMemory();
			}
		}

		public System.IO.MemoryStream Stream {
			get {
				return FStream;
			}
		}

		internal static string ConcatStrings<T0, T1>(T0 first, T1 second, int check1, int check2) where T0 : class where T1 : class {
			return string.Concat((string)(object)first, (string)(object)second);
		}

		internal static void SetFileLength<T0>(T0 stream, long length, int check1, int check2) where T0 : System.IO.FileStream {
			stream.SetLength(length);
		}

		internal static long SeekMemory<T0>(T0 stream, long offset, System.IO.SeekOrigin origin, int check1, short check2) where T0 : System.IO.MemoryStream {
			return stream.Seek(offset, origin);
		}

		internal static bool AreStringsEqual<T0, T1>(T0 first, T1 second, int check1, int check2) where T0 : class where T1 : class {
			return string.Equals((string)(object)first, (string)(object)second);
		}

		internal static int NextRandom<T0>(T0 random, int maxValue, int check1, int check2) where T0 : System.Random {
			// Random.Next returns a value from 0 to maxValue - 1, returns 0 when maxValue is 0,
			// and throws for a negative maxValue.
			return random.Next(maxValue);
		}

		internal static string[] SplitText<T0>(T0 text, char[] separators, short check1, int check2) where T0 : class {
			return ((string)(object)text).Split(separators);
		}
	}
}
