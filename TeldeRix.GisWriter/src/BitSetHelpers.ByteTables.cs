/*
 * Declares three nested static holders, each with one internal byte array field, and an
 * auto-layout struct that wraps an array of double samples.
 */
#region Using directives

using System.Runtime.InteropServices;

#endregion

public static partial class BitSetHelpers
{
	public static class ByteTableA
	{
		internal static byte[] Table;
	}

	public static class ByteTableB
	{
		#region Fields
		internal static byte[] Values;
		#endregion
	}

	public static class ByteTableC
	{
		#region Fields
		internal static byte[] Codes;
		#endregion
	}

	[StructLayout (LayoutKind.Auto)]
	internal struct SampleBuffer
	{
		internal double[] Samples;
	}
}
