/*
 * Wraps single library calls behind a pair of key arguments: concatenation, marshalling an ANSI
 * string from a pointer, reading a date field, the ASCII encoding, upper-casing and the current
 * region. Each call does its work only when the XOR of its two keys equals a fixed constant.
 * Otherwise it returns null, or a fixed number.
 */
#region Using directives

using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

#endregion

public static partial class BitSetHelpers
{
	public static class ConvertHelpers
	{
		internal static string ConcatPair<T0, T1> (T0 first, T1 second, int key1, char key2) {
			if ((key2 ^ key1) - 99 != 0)
				return null;
			return String.Concat ((object) first, (object) second);
		}

		internal static string PtrToAnsiString (IntPtr pointer, char key1, short key2) {
			if ((key1 ^ key2) - 77 != 0)
				return null;
			return Marshal.PtrToStringAnsi (pointer);
		}

		/// <summary>
		/// The XOR offset picks the field: 0 gives Year, 1 gives Day, and any other offset returns
		/// 2 without reading the date.
		/// </summary>
		internal static int GetDateField (ref DateTime value, short key1, int key2) {
			int selector = (key2 ^ key1) - 26;
			if (selector == 0)
				return value.Year;
			if (selector == 1)
				return value.Day;
			return 2;
		}

		internal static Encoding GetAsciiEncoding (int key1, int key2) {
			if ((key1 ^ key2) - 1 != 0)
				return null;
			return Encoding.ASCII;
		}

		internal static string ToUpperText <T0> (T0 text, char key1, short key2) where T0 : class {
			if ((key1 ^ key2) - 63 != 0)
				return null;
			// The cast to string throws InvalidCastException when T0 is a reference type other
			// than string.
			return ((string)(object)text).ToUpper ();
		}

		internal static RegionInfo GetCurrentRegion (short key1, int key2) {
			if ((key2 ^ key1) - 72 != 0)
				return null;
			return RegionInfo.CurrentRegion;
		}
	}
}
