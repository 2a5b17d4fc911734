/*
 * Wraps another TRWStream and forwards size changes, line and byte reads and writes, and seeks to
 * it. Most forwarding members first check for a null wrapped stream and then do nothing, return 0
 * or return a decoded default line. Disposal reaches the wrapped stream only while OwnsStream is
 * true. The static helpers each run one library call only when their two keys, XORed, match a
 * fixed value, and otherwise return a fallback.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Drawing;
using App.Resources;

namespace TeldeRix.Network
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TRWStreamDecorator : TRWStream
	{
		/// <summary>
		/// Wrapped stream that the instance members forward to; it may be null and is disposed only
		/// when OwnsStream is true.
		/// </summary>
		protected TRWStream FStream;

		protected override void SetSize(long NewSize) {
			if (this.FStream != null)
			{
				this.FStream.Size = NewSize;
			}
		}

		protected internal override string ReadLine() {
			if (this.FStream != null)
			{
				return this.FStream.ReadLine();
			}
			return TextLogWriter.DecodeString(4, null, 1841693408, 7L);
		}

		protected internal override void WriteLine(string Value) {
			if (this.FStream != null)
			{
				this.FStream.WriteLine(Value);
			}
		}

		public TRWStreamDecorator(TRWStream AStream, bool AOwnsStream = false) {
			ownsInnerStream = AOwnsStream;
			FStream = AStream;
		}

		/// <summary>
		/// Leaves the wrapped stream open when OwnsStream is false; the null-conditional call makes
		/// disposal without a wrapped stream a no-op.
		/// </summary>
		public override void Dispose() {
			if (OwnsStream)
			{
				FStream?.Dispose();
			}
		}

		public override int Read(ref byte[] Buffer, int Count) {
			if (this.FStream != null)
			{
				return this.FStream.Read(ref Buffer, Count);
			}
			return 0;
		}

		public override int Write(byte[] Buffer, int Count) {
			if (this.FStream != null)
			{
				return this.FStream.Write(Buffer, Count);
			}
			return 0;
		}

		public override long Seek(long Offset, System.IO.SeekOrigin Origin) {
			return this.FStream.Seek(Offset, Origin);
		}

		/// <summary>
		/// Runs once before the type is first used, so the resolver is set up before any decorator
		/// or helper runs.
		/// </summary>
		static TRWStreamDecorator() {
			TRWMemoryStream.InitializeResolver();
		}

		public bool OwnsStream
		{
			get
			{
				return ownsInnerStream;
			}
			set
			{
				ownsInnerStream = value;
			}
		}

		/// <summary>
		/// Returns Math.Cos(value) only when key1 XOR key2 is 122; otherwise value comes back
		/// unchanged.
		/// </summary>
		internal static double ComputeCosine(double value, char key1, int key2) {
			if (((key1 ^ key2) - 122) == 0)
			{
				return Math.Cos(value);
			}
			return value;
		}

		internal static byte[] DoubleToBytes(double value, int key1, char key2) {
			if (((key2 ^ key1) - 9) == 0)
			{
				return BitConverter.GetBytes(value);
			}
			return null;
		}

		internal static bool StringStartsEndsOrContains<T0, T1>(T1 text, T0 part, short key1, int key2) where T0 : class where T1 : class
		{
			// The XOR minus 76 selects the test: 0 is starts-with, 1 is ends-with, 2 is contains;
			// any other result returns true without looking at the strings.
			switch ((key2 ^ key1) - 76)
			{
			case 0:
				return ((string)(object)text).StartsWith((string)(object)part);
			case 1:
				return ((string)(object)text).EndsWith((string)(object)part);
			case 2:
				return ((string)(object)text).Contains((string)(object)part);
			default:
				return true;
			}
		}

		internal static Encoding GetDefaultEncoding(short key1, int key2) {
			if (((key1 ^ key2) - 76) == 0)
			{
				return Encoding.Default;
			}
			return null;
		}

		internal static double MaxOf(double value1, double value2, char key1, int key2) {
			if (((key1 ^ key2) - 117) == 0)
			{
				return Math.Max(value1, value2);
			}
			return value1;
		}

		internal static bool AreStringsDifferent<T0, T1>(T0 first, T1 second, int key1, char key2) where T0 : class where T1 : class
		{
			if (((key1 ^ key2) - 87) == 0)
			{
				return (string)(object)first != (string)(object)second;
			}
			return false;
		}

		internal static string ConcatFourStrings<T0, T1, T2, T3>(T0 first, T3 second, T2 third, T1 fourth, int key1, char key2) where T0 : class where T1 : class where T2 : class where T3 : class
		{
			if (((key1 ^ key2) - 49) == 0)
			{
				return string.Concat((string)(object)first, (string)(object)second, (string)(object)third, (string)(object)fourth);
			}
			return null;
		}

		internal static string[] GetResourceNames<T0>(T0 assembly, char key1, char key2) where T0 : Assembly
		{
			if (((key2 ^ key1) - 111) == 0)
			{
				return assembly.GetManifestResourceNames();
			}
			return null;
		}

		/// <summary>
		/// Any key pair whose XOR differs from 120 yields default(Color), which is an empty color,
		/// not black.
		/// </summary>
		internal static Color PickColor(short key1, short key2) {
			if (((key1 ^ key2) - 120) == 0)
			{
				return Color.Black;
			}
			return default(Color);
		}
	}
}
