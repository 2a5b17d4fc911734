using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using TeldeRix.Network;

namespace App.Resources
{
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
  internal sealed class TextLogWriter : FileWriterBase
  {
    /// <summary>
    /// Creates or overwrites the file at a, writing UTF-8 text.
    /// </summary>
    public TextLogWriter(string a)
    {
        Writer = new StreamWriter(a, false, BitSetHelpers.StringLookup.GetUtf8Encoding(9, 111));
    }

    /// <summary>
    /// Stand-in: the encoded text this decoder would give has no data in this build, so it
    /// returns an empty string.
    /// </summary>
    internal static string DecodeString(int a, string b, int c, long d)
    {
        return "";
    }

    public void WriteRecord(string a)
    {
        EReadError.WriteString<string, StreamWriter>(Writer, a, ':', '|');
    }

    public void WriteEncoded(string a)
    {
        Writer.Write(TRWCustomMemoryStream.ConcatStrings<string, string>(a, TGISWriteMITAB.DecodeString(null, 11L, 2, 664097506), 858, 820));
    }

    /// <summary>
    /// Extra parameters are ignored; the stream's handle is returned as is.
    /// </summary>
    internal static SafeFileHandle GetFileHandle<T0>(T0 a, int b, short c) where T0 : FileStream
    {
		return a.SafeFileHandle;
	}

	  /// <summary>
	  /// Only b and c reach Seek; i and n are ignored.
	  /// </summary>
	  internal static long SeekFile<T0>(T0 a, long b, SeekOrigin c, int i, int n) where
T0 : FileStream
    {
      return ((FileStream)a).Seek(b, c);
    }

	  /// <summary>
	  /// Returns false and sets i to zero when a is not a valid integer.
	  /// </summary>
	  internal static bool TryParseInt<T0, T1>(T0 a, NumberStyles b, T1 c, ref int i,
short n, int s) where
T0 : class where
T1 : IFormatProvider
    {
      return int.TryParse((string)(object)a, b, (IFormatProvider)c, out i);
    }

	  /// <summary>
	  /// Invariant format, so output does not depend on the machine's culture; arguments ignored.
	  /// </summary>
	  internal static NumberFormatInfo GetNumberFormat(short a, char b)
    {
		return (NumberFormatInfo)NumberFormatInfo.InvariantInfo;
	}
  }
}
