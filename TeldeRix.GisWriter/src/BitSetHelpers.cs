/*
 * Provides Set<T>, a byte-backed bit set over struct types with set algebra through operators,
 * plus small helpers that run one library call only when the XOR of two keys matches a constant.
 * Set<T> maps each element to a bit index through two static converters, chosen once per T by its
 * static constructor. Bit i lives in byte i / 8 under mask 1 << (i % 8). Add, Clear and the range
 * methods never change the receiver: they copy its bytes into a new set, grow it when the index
 * lies past the end, and change bits there. Binary operators treat a null operand as the empty
 * set.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using TeldeRix.Network;

#endregion


[StructLayout (LayoutKind.Auto, CharSet = CharSet.Auto)]
public static partial class BitSetHelpers
{
	/// <summary>
	/// Reads the last Win32 error only when the keys XOR to 41, and otherwise returns 2.
	/// </summary>
	internal static int ReadErrorCode (char key1, int key2) {
		if ((key2 ^ key1) - 41 != 0)
			return 2;
		return Marshal.GetLastWin32Error ();
	}

	internal static StringComparer GetCaseInsensitiveComparer (char key1, short key2) {
		if ((key1 ^ key2) - 23 != 0)
			return null;
		return StringComparer.InvariantCultureIgnoreCase;
	}

	internal static string GetExceptionMessage<T0> (T0 exception, char key1, short key2) where T0: Exception {
		if ((key1 ^ key2) - 23 != 0)
			return null;
		return exception.Message;
	}

	/// <summary>
	/// Replaces every occurrence of oldChar. The text must be a string at run time or the cast
	/// throws.
	/// </summary>
	internal static string ReplaceInString<T0> (T0 text, char oldChar, char newChar, char key1, int key2) where T0: class {
		if ((key1 ^ key2) - 19 != 0)
			return null;
		return ((string)(object)text).Replace (oldChar, newChar);
	}

	/// <summary>
	/// Used by Set&lt;T&gt; to map elements to bit indexes and back.
	/// </summary>
	public delegate TOut ValueConverter<TIn, TOut> (TIn value);

	[StructLayout (LayoutKind.Auto, CharSet = CharSet.Auto)]
	public sealed partial class Set<T> : IEnumerable, IEnumerable<T> where T: struct
	{
		#region Fields

		/// <summary>
		/// Element-to-index converter. Every public T overload goes through it, and so does the
		/// array conversion.
		/// </summary>
		static ValueConverter<T, int> RealToInt;
		/// <summary>
		/// Index-to-element converter, used only by the enumerator to produce Current.
		/// </summary>
		static ValueConverter<int, T> IntToReal;
		/// <summary>
		/// Bit storage with bit i at mask 1 &lt;&lt; (i % 8) in byte i / 8. Its length is a whole
		/// number of bytes, so capacity is Length * 8 bits.
		/// </summary>
		private byte [] mSet;

		#endregion


		#region Constants

		/// <summary>
		/// maximum allowed size of initial set
		/// </summary>
		public const int MaxSize = 1048576;

		#endregion

		#region Operators

		/// <summary>
		/// Sets range of bits in bitset
		/// </summary>
		/// <param name="aStart"></param>
		/// <param name="aEnd"></param>
		/// <returns></returns>
		/// <remarks>
		/// The following range is set [aStart, aEnd]
		/// </remarks>
		public Set <T> SetRange (T aStart, T aEnd) {

			// Both bounds are converted first, then the int overload does the work.
			return (this).SetRange (RealToInt.Invoke (aStart), RealToInt.Invoke (aEnd));
		}
		/// <summary>
		/// Returns this unchanged when aStart &gt; aEnd; otherwise it returns a new set. Example:
		/// with 2 bytes and aEnd = 20, 20 / 8 = 2 is past the end, so a 21-bit (3-byte) set is made
		/// and the old 2 bytes are copied. An aEnd + 1 above MaxSize throws. Indexes below zero in
		/// the range are skipped by SetBit.
		/// </summary>
		public Set <T> SetRange (int aStart, int aEnd) {

			if (aStart > aEnd)
				return this;
			Set<T> result;
			if (aEnd / 8 >= mSet.Length)
			{
				result = new Set <T> (aEnd + 1);
				Array.Copy (mSet, result.mSet, mSet.Length);
			}
			else
				result = new Set <T> (mSet);
			for (int i = aStart; i <= aEnd; i++)
				result.SetBit (i, true);
			return result;
		}
		
		public Set<T> Clear (T i)
		{
			return this.Clear (RealToInt.Invoke (i));
		}
		/// <summary>
		/// Even clearing grows the copy to cover i. The result may then have more bytes than the
		/// receiver while holding the same members.
		/// </summary>
		public Set<T> Clear (int i) {
			Set<T> result;
			if (i / 8 >= mSet.Length)
			{
				result = new Set <T> (i + 1);
				Array.Copy (mSet, result.mSet, mSet.Length);
			}
			else
				result = new Set <T> (mSet);
			result.SetBit (i, false);
			return result;
		}

		public Set<T> Add (T i) {
			return this.Add (RealToInt.Invoke (i));
		}
		/// <summary>
		/// Growth is needed before SetBit, because SetBit ignores indexes beyond the array.
		/// Example: Add(13) on an empty set builds a 14-bit (2-byte) set and sets mask 32 in byte
		/// 1.
		/// </summary>
		public Set<T> Add (int i) {
			Set<T> result;
			if (i / 8 >= mSet.Length)
			{
				result = new Set <T> (i + 1);
				Array.Copy (mSet, result.mSet, mSet.Length);
			}
			else
				result = new Set <T> (mSet);
			result.SetBit (i, true);
			return result;
		}
		public Set<T> ClearRange (T aStart, T aEnd) {

			return (this).ClearRange (RealToInt.Invoke (aStart), RealToInt.Invoke (aEnd));
		}
		/// <summary>
		/// Mirrors SetRange: it grows and copies the same way, then clears each bit in [aStart,
		/// aEnd].
		/// </summary>
		public Set<T> ClearRange (int aStart, int aEnd) {

			if (aStart > aEnd)
				return this;
			Set<T> result;
			if (aEnd / 8 >= mSet.Length)
			{
				result = new Set <T> (aEnd + 1);
				Array.Copy (mSet, result.mSet, mSet.Length);
			}
			else
				result = new Set <T> (mSet);
			for (int i = aStart; i <= aEnd; i++)
				result.SetBit (i, false);
			return result;
		}


		public bool Get (T i) 
		{
			return this.Get (RealToInt.Invoke (i));
		}

		/// <summary>
		/// Negative or out-of-range indexes read as absent rather than throwing. Example: i = 10
		/// tests mask 4 in byte 1.
		/// </summary>
		public bool Get (int i) 
		{
			if (i < 0 || i / 8 >= mSet.Length)
				return false;
			return (mSet [i / 8] & (1 << (i % 8))) != 0;
		}
		/// <summary>
		/// This method returns a byte array of bits
		/// </summary>
		/// <returns></returns>
		public byte[] ToArray()
		{
			// Returns a copy, so changing the returned bytes doesn't affect the set.
			byte[] result = new byte [mSet.Length];
			Array.Copy (mSet, result, result.Length);
			return result;
		}

		[SpecialName]
		public static bool op_In (T aValue, Set <T> aData) {
			// A null aData throws NullReferenceException, because Get is called on it directly.
			return aData.Get (RealToInt.Invoke (aValue));
		}

		public static implicit operator T[] (Set <T> aData) {

			// A null set converts to an empty array. Otherwise the elements come out in ascending
			// bit order through the enumerator.
			if ((object) aData == null)
				return new T[0];
			List<T> result = new List <T> ();
			foreach (T value in aData)
				result.Add (value);
			return result.ToArray ();
		}
		public static implicit operator Set <T> (T[] aData) {

			// A null or empty array leaves highest at -1, which gives a zero-byte set. Duplicates
			// set the same bit again, and negative indexes are ignored by SetBit.
			int count = aData != null ? aData.Length : 0;
			int highest = -1;
			for (int i = 0; i < count; i++)
				highest = TRWMemoryStream.MaxValue (highest, RealToInt.Invoke (aData [i]), 494, 461);
			// The array is first scanned so that the set can be sized once, with room for the
			// highest bit, before any bits are set.
			Set<T> result = new Set<T> (highest + 1);
			for (int i = 0; i < count; i++)
				result.SetBit (RealToInt.Invoke (aData [i]), true);
			return result;
		}

		public static Set<T> FromData (params T[] aData)
		{
			// Relies on the implicit conversion from T[] above.
			return aData;
		}

		public static Set <T> operator - (Set <T> a, Set <T> b) {

			if ((object) a == null && (object) b == null)
				return null;
			if ((object) a == null)
				a = new Set <T> ();
			if ((object) b == null)
				b = new Set <T> ();
			// The result is sized by TRWMemoryStream.MaxValue of the two lengths, and both copy
			// loops index it up to each operand's length. Example: a = 0b0110 and b = 0b0011 give
			// 0b0100.
			Set<T> c = new Set <T> (new byte [TRWMemoryStream.MaxValue (a.mSet.Length, b.mSet.Length, 454, 485)]);
			for (int i = 0; i < a.mSet.Length; i++)
				c.mSet [i] = a.mSet [i];
			for (int i = 0; i < b.mSet.Length; i++)
				c.mSet [i] &= (byte) ~b.mSet [i];
			return c;
		}
		public static Set <T> operator + (Set <T> a, Set <T> b) {

			if ((object) a == null && (object) b == null)
				return null;
			if ((object) a == null)
				a = new Set <T> ();
			if ((object) b == null)
				b = new Set <T> ();
			// Union: a is copied, then b is ORed in. Example: 0b0110 + 0b0011 gives 0b0111.
			Set<T> c = new Set <T> (new byte [TRWMemoryStream.MaxValue (a.mSet.Length, b.mSet.Length, 955, 920)]);
			for (int i = 0; i < a.mSet.Length; i++)
				c.mSet [i] = a.mSet [i];
			for (int i = 0; i < b.mSet.Length; i++)
				c.mSet [i] |= b.mSet [i];
			return c;
		}

		public static Set <T> operator * (Set <T> a, Set <T> b) {

			if ((object) a == null && (object) b == null)
				return null;
			if ((object) a == null)
				a = new Set <T> ();
			if ((object) b == null)
				b = new Set <T> ();
			Set<T> c = new Set <T> (new byte [TRWMemoryStream.MaxValue (a.mSet.Length, b.mSet.Length, 416, 387)]);
			for (int i = 0; i < a.mSet.Length; i++)
				c.mSet [i] = a.mSet [i];
			// Intersection: b's bytes are ANDed over a copy of a; past b's end they count as zero.
			for (int i = 0; i < c.mSet.Length; i++)
				c.mSet [i] &= i < b.mSet.Length ? b.mSet [i] : (byte) 0;
			return c;
		}
		public static bool operator <= (Set <T> a, Set <T> b) {

			// Defined through >=, so a <= b means every member of a is in b.
			return b >= a;
		}
		public static bool operator != (Set <T> a, Set <T> b) {
			return !(a == b);
		}
		public static bool operator >= (Set <T> a, Set <T> b) {
			// Two nulls compare as true. A single null is treated as empty, so anything is a
			// superset of null.
			if ((object) a == null && (object) b == null)
				return true;
			if ((object) a == null)
				a = new Set <T> ();
			if ((object) b == null)
				b = new Set <T> ();
			// a is a superset of b when every bit of b is also in a.
			for (int i = 0; i < b.mSet.Length; i++) {
				int left = b.mSet [i];
				int right = i < a.mSet.Length ? a.mSet [i] : 0;
				if ((left & right) != left)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Bytes past the shorter array count as zero, so trailing empty bytes don't affect
		/// equality. A null set equals any set with no bits set.
		/// </summary>
		public static bool operator == (Set <T> a, Set <T> b) {

			if ((object) a == null && (object) b == null)
				return true;
			if ((object) a == null) {
				for (int i = 0; i < b.mSet.Length; i++)
					if (b.mSet [i] != 0)
						return false;
				return true;
			}
			if ((object) b == null) {
				for (int i = 0; i < a.mSet.Length; i++)
					if (a.mSet [i] != 0)
						return false;
				return true;
			}
			int count = TRWMemoryStream.MaxValue (a.mSet.Length, b.mSet.Length, 517, 550);
			for (int i = 0; i < count; i++) {
				int left = i < a.mSet.Length ? a.mSet [i] : 0;
				int right = i < b.mSet.Length ? b.mSet [i] : 0;
				if (left != right)
					return false;
			}
			return true;
		}
		#endregion

		#region Constructors

		/// <summary>
		/// Copies the bytes, so later changes to aData don't affect the set. Null gives an empty
		/// set.
		/// </summary>
		public Set (byte[] aData) {
			mSet = new byte [aData != null ? aData.Length : 0];
			if (mSet.Length != 0)
				Array.Copy (aData, mSet, aData.Length);
		}

		/// <summary>
		/// Rounds the bit count up to whole bytes: 9 gives 2 bytes and 0 gives none. Sizes of -15
		/// or less give a negative byte count, and the array creation throws OverflowException.
		/// </summary>
		public Set (int aSize) {
			if (aSize > MaxSize)
				throw new IndexOutOfRangeException (TGISWriteMITAB.DecodeString (null, 0L, 5, 664097212) + MaxSize);
			aSize = (aSize + 7) / 8;
			mSet = new byte [aSize];
		}

		public Set ()
			: this ((byte[]) null)
		{}

		static Set () {

			// Runs before any converter is chosen.
			TRWMemoryStream.InitializeResolver ();
			Type type = typeof (T);
			// Detects enums by boxing the default value of T, so every enum T takes the
			// Enum.ToObject path.
			if (Activator.CreateInstance<T>() is Enum) 
			{
				IntToReal = new ValueConverter<int, T> (IntToEnum);
				RealToInt = new ValueConverter<T, int> (EnumToInt);
				return;
			}
			string name = type.FullName;
			// The four name checks compare T's FullName with strings from other resolvers. Every
			// branch installs converters with the same bodies (Convert.ChangeType and
			// Convert.ToInt32), so the match changes which methods are referenced but not the
			// results.
			if (TRWCustomMemoryStream.AreStringsEqual<string, string> (name, TGISWriteMITAB.DecodeString (null, 14L, 6, 664097154), 287, 258))
			{
				IntToReal = new ValueConverter<int, T> (IntToValue1);
				RealToInt = new ValueConverter<T, int> (ValueToInt1);
			}
			else if (TRWCustomMemoryStream.AreStringsEqual<string, string> (name, TGISWriteGML2.DecryptString (3, 7, 13L, 1603585605), 490, 503))
			{
				IntToReal = new ValueConverter<int, T> (IntToValue2);
				RealToInt = new ValueConverter<T, int> (ValueToInt2);
			}
			else if (TRWCustomMemoryStream.AreStringsEqual<string, string> (name, TGISWriteSHP.DecodeString (10, 3, null, 944530020), 899, 926))
			{
				IntToReal = new ValueConverter<int, T> (IntToValue3);
				RealToInt = new ValueConverter<T, int> (ValueToInt3);
			}
			else if (TRWCustomMemoryStream.AreStringsEqual<string, string> (name, StringLookup.ResolveCachedString (6, 510638677, typeof (TTSPmode)), 138, 151))
			{
				IntToReal = new ValueConverter<int, T> (IntToValue4);
				RealToInt = new ValueConverter<T, int> (ValueToInt4);
			}
			else
			{
				IntToReal = new ValueConverter<int, T> (IntToValueDefault);
				RealToInt = new ValueConverter<T, int> (ValueToIntDefault);
			}
		}


		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator IEnumerable.GetEnumerator () 
		{

			return this.GetEnumerator ();
		}

		#endregion

		private static T IntToEnum (int a) {
			// Enum.ToObject accepts values that no named member defines.
			return (T) Enum.ToObject (typeof (T), a);
		}

		private static T IntToValueDefault (int a) {
			// Convert.ChangeType throws OverflowException when the index doesn't fit in T, for
			// example 300 into byte.
			return (T) Convert.ChangeType (a, typeof (T));
		}

		private static T IntToValue4 (int a) {
			return (T) Convert.ChangeType (a, typeof (T));
		}

		private static T IntToValue3 (int a) {
			return (T) Convert.ChangeType (a, typeof (T));
		}

		private static T IntToValue2 (int a) {
			return (T) Convert.ChangeType (a, typeof (T));
		}

		private static T IntToValue1 (int a) {
			return (T) Convert.ChangeType (a, typeof (T));
		}

		private static int EnumToInt (T a) {
			return Convert.ToInt32 ((object) a);
		}

		private static int ValueToIntDefault (T a) {
			// Convert.ToInt32 rounds floating values to the nearest even integer (2.5 gives 2) and
			// throws OverflowException outside the Int32 range.
			return Convert.ToInt32 ((object) a);
		}

		private static int ValueToInt4 (T a) {
			return Convert.ToInt32 ((object) a);
		}

		private static int ValueToInt3 (T a) {
			return Convert.ToInt32 ((object) a);
		}

		private static int ValueToInt2 (T a) {
			return Convert.ToInt32 ((object) a);
		}


		private static int ValueToInt1 (T a) {
			return Convert.ToInt32 ((object) a);
		}


		/// <summary>
		/// Silently ignores negative indexes and indexes past the array. Callers grow the set first
		/// when the bit must land.
		/// </summary>
		private void SetBit (int index, bool value = true) {

			if (index < 0 || index / 8 >= (mSet != null ? mSet.Length : 0))
				return;
			if (value)
				mSet [index / 8] = (byte) (mSet [index / 8] | (1 << index % 8));
			else
				mSet [index / 8] = (byte) (mSet [index / 8] & ~(1 << index % 8));
		}

		[StructLayout (LayoutKind.Auto, CharSet = CharSet.Auto)]
		private sealed class SetEnumerator: IEnumerator <T>, IEnumerator {
			/// <summary>
			/// Starts at -1 after Reset, so the first MoveNext tests index 0.
			/// </summary>
			private int mIndex;
			private Set<T> mOwner;
			public void Dispose () {}

			public bool MoveNext () {
				// Reads the owner's bytes live, and stops after testing the last bit, Length * 8 -
				// 1.
				while (mIndex < (mOwner != null && mOwner.mSet != null ? mOwner.mSet.Length : 0) * 8) {
					mIndex ++;
					if (mOwner.Get (mIndex))
						return true;
				}
				return false;
			}

			public void Reset () {
				mIndex = -1;
			}

			public SetEnumerator (Set <T> a) {
				mOwner = a;
				Reset ();
			}
			object IEnumerator.Current {
				get {
					return ((IEnumerator<T>) this).Current;
				}
				
			}
			T IEnumerator <T>.Current {
				get {
					// Maps the current bit index back to T. Read before the first MoveNext, it
					// converts -1.
					return IntToReal.Invoke (mIndex);
				}
				
			}
		
		}
		public IEnumerator<T> GetEnumerator ()
		{

			return new SetEnumerator (this);
		}
	}

	public static class MiscHelpers {
		/// <summary>
		/// A failed key check returns a fixed fraction instead of a random one.
		/// </summary>
		internal static double NextRandomDouble<T0> (T0 random, int key1, short key2) where T0: Random {
			if ((key1 ^ key2) - 52 != 0)
				return 0.14037474777439354;
			return random.NextDouble ();
		}

		internal static NumberFormatInfo GetNumberFormat<T0> (T0 culture, char key1, char key2) where T0: CultureInfo {
			if ((key2 ^ key1) - 11 != 0)
				return null;
			return culture.NumberFormat;
		}

		/// <summary>
		/// Returns White when the keys XOR to 25, and the empty default Color otherwise.
		/// </summary>
		internal static Color PickColor (int key1, int key2) {
			if ((key1 ^ key2) - 25 != 0)
				return default (Color);
			return Color.White;
		}
		/// <summary>
		/// Holds one Stream reference.
		/// </summary>
		sealed internal class StreamHolder {
			internal Stream Stream;
			internal StreamHolder () {
			}
		}

		/// <summary>
		/// Holds one path string.
		/// </summary>
		sealed internal class PathHolder {
			internal string Path;
			internal PathHolder () {
			}
		}
	}

}
