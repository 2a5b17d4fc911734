using System;
using System.IO;
using System.Reflection;

internal static class StringTable
{
	/// <summary>
	/// Type token only.
	/// </summary>
	internal sealed class ByteBlock60
	{
	}

	/// <summary>
	/// Stand-in: the encoded text this decoder would give has no data in this build, so it
	/// returns an empty string.
	/// </summary>
	internal static string DecodeString(string text, int mix, int seed)
	{
		return "";
	}

	internal static void CloseWriter<T0>(T0 writer, int key1, int key2) where T0 : TextWriter
	{
		writer.Close();
	}

	internal static Assembly GetAssemblyOfType<T0>(T0 type, int key1, int key2) where T0 : Type
	{
		return type.Assembly;
	}
}

internal static class Tables
{
	/// <summary>
	/// Type token only.
	/// </summary>
	internal sealed class LookupTable
	{
	}
}
