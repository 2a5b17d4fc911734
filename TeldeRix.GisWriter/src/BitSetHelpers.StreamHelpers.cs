/*
 * Gates three calls behind the same XOR key check: setting a MemoryStream's length, writing a byte
 * range to a stream, and Convert.ToInt32. When the check fails, the first two do nothing and the
 * conversion returns 3.
 */
#region Using directives

using System;
using System.IO;

#endregion

public static partial class BitSetHelpers
{
	public static class StreamHelpers
	{

		internal static void TruncateStream <T0> (T0 stream, long length, char key1, char key2) where T0 : MemoryStream {
			if ((key2 ^ key1) - 53 == 0)
				stream.SetLength (length);
		}
		
		internal static void WriteBytes <T0> (T0 stream, byte[] buffer, int offset, int count, char key1, int key2) where T0 : Stream {
			if ((key1 ^ key2) - 16 == 0)
				stream.Write (buffer, offset, count);
		}
		internal static int ToInt32Value <T0> (T0 value, char key1, char key2) {
			if ((key2 ^ key1) - 47 != 0)
				return 3;
			return Convert.ToInt32 ((object) value);
		}
	}
}
