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
    /// Creates or overwrites the file at path, writing UTF-8 text.
    /// </summary>
    public TextLogWriter(string path)
    {
        Writer = new StreamWriter(path, false, BitSetHelpers.StringLookup.GetUtf8Encoding(9, 111));
    }

    /// <summary>
    /// Stand-in: the encoded text this decoder would give has no data in this build, so it
    /// returns an empty string.
    /// </summary>
    internal static string DecodeString(int a, string b, int c, long d)
    {
        return "";
    }

    public void WriteRecord(string text)
    {
        EReadError.WriteString<string, StreamWriter>(Writer, text, ':', '|');
    }

    public void WriteEncoded(string text)
    {
        Writer.Write(TRWCustomMemoryStream.ConcatStrings<string, string>(text, TGISWriteMITAB.DecodeString(null, 11L, 2, 664097506), 858, 820));
    }

    /// <summary>
    /// Extra parameters are ignored; the stream's handle is returned as is.
    /// </summary>
    internal static SafeFileHandle GetFileHandle<T0>(T0 stream, int key1, short key2) where T0 : FileStream
    {
		return stream.SafeFileHandle;
	}

	  /// <summary>
	  /// Only offset and origin reach Seek; the keys are ignored.
	  /// </summary>
	  internal static long SeekFile<T0>(T0 stream, long offset, SeekOrigin origin, int key1, int key2) where
T0 : FileStream
    {
      return stream.Seek(offset, origin);
    }

	  /// <summary>
	  /// Returns false and sets value to zero when text is not a valid integer.
	  /// </summary>
	  internal static bool TryParseInt<T0, T1>(T0 text, NumberStyles styles, T1 provider, ref int value,
short key1, int key2) where
T0 : class where
T1 : IFormatProvider
    {
      return int.TryParse((string)(object)text, styles, provider, out value);
    }

	  /// <summary>
	  /// Invariant format, so output does not depend on the machine's culture; arguments ignored.
	  /// </summary>
	  internal static NumberFormatInfo GetNumberFormat(short key1, char key2)
    {
		return NumberFormatInfo.InvariantInfo;
	}
  }
}
