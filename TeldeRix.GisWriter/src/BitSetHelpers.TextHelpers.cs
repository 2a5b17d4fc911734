/*
 * Gates five text and stream calls behind the XOR key check: MemoryStream capacity, Path file
 * name, Path extension, Int32 parsing with given NumberStyles, and the last index of a substring.
 * When the check fails, the capacity and parse helpers return key1, the path helpers return null,
 * and IndexOfLast returns 2.
 */
#region Using directives

using System;
using System.Globalization;
using System.IO;

#endregion

public static partial class BitSetHelpers
{
	public static class TextHelpers
	{
		internal static int GetCapacity <T0> (T0 stream, int key1, int key2) where T0 : MemoryStream {
			if ((key2 ^ key1) - 104 != 0)
				return key1;
			return stream.Capacity;
		}

		internal static string GetFileNameOf <T0> (T0 path, char key1, char key2) where T0 : class {
			if ((key1 ^ key2) - 85 != 0)
				return null;
			return Path.GetFileName ((string)(object)path);
		}

		internal static int ParseInt <T0> (T0 text, NumberStyles styles, int key1, int key2) where T0 : class {
			if ((key2 ^ key1) - 16 != 0)
				return key1;
			// Int32.Parse throws FormatException for text that doesn't match the styles, and
			// OverflowException outside the Int32 range.
			return Int32.Parse ((string)(object)text, styles);
		}


		internal static string GetExtensionOf <T0> (T0 path, char key1, short key2) where T0 : class {
			if ((key2 ^ key1) - 29 != 0)
				return null;
			return Path.GetExtension ((string)(object)path);
		}
		/// <summary>
		/// The generic order is reversed: T1 is the text searched and T0 is the substring. Both
		/// must be strings at run time.
		/// </summary>
		internal static int IndexOfLast <T0, T1> (T1 text, T0 value, char key1, short key2) where T0 : class where T1 : class {
			if ((key2 ^ key1) - 26 != 0)
				return 2;
			return ((string)(object)text).LastIndexOf ((string)(object)value);
		}
	}
}
