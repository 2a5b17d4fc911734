/*
 * Writes text to a file through a StreamWriter opened with a caller-chosen encoding; each write
 * method hands the shared Writer to a helper, and the base Dispose flushes and closes it.
 */
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using TeldeRix.Network;

namespace App.Resources
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	internal sealed class EncodedFileWriter : FileWriterBase
	{
		internal static char[] CharTable;

		public EncodedFileWriter(string path, Encoding encoding)
		{
			// Passing false overwrites any existing file at path instead of appending.
			Writer = new StreamWriter(path, false, encoding);
		}

		public void WriteLine(string text)
		{
			EReadError.WriteString<string, StreamWriter>(Writer, text, '˄', 'ʂ');
		}

		public void WriteRaw(string text)
		{
			EReadError.WriteString<string, StreamWriter>(Writer, text, 'ǹ', 'ƿ');
		}

		public void WriteEncoded(string text)
		{
			Writer.Write(TRWCustomMemoryStream.ConcatStrings<string, string>(text, TGISWriteMITAB.DecodeString(null, 13L, 8, 664097512), 997, 907));
		}

		public void WriteViaEncoder(string text)
		{
			// Only forwards to WriteEncoded.
			WriteEncoded(text);
		}
	}
}
