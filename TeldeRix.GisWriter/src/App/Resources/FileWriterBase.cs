using System;
using System.IO;
using System.Runtime.InteropServices;
using TeldeRix.Network;

namespace App.Resources
{
	/*! \brief Provides methods to write a file; basically a wrapper around StreamWriter
	 */
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	internal class FileWriterBase : IDisposable
	{
		protected StreamWriter Writer;

		public void Dispose()
		{
			// A null field skips both steps, so a second Dispose call does nothing.
			if (Writer != null)
			{
				BitSetHelpers.StringLookup.FlushWriter<StreamWriter>(Writer, 314, 282);
			}
			if (Writer != null)
			{
				StringTable.CloseWriter<TextWriter>(Writer, 320, 267);
			}
			// Clearing the field makes later Dispose calls no-ops.
			Writer = null;
		}

		public FileWriterBase()
		{
		}

		static FileWriterBase()
		{
			TRWMemoryStream.InitializeResolver();
		}

		/// <summary>
		/// The two int arguments after count are never used; the result is only what
		/// FileStream.Read returns, which can be fewer than count and is zero at end of stream.
		/// </summary>
		internal static int ReadFromStream<T0>(T0 stream, byte[] buffer, int offset, int count, int key1, int key2) where T0 : FileStream
		{
			return stream.Read(buffer, offset, count);
		}

		internal static double ComputeArcTangent(double value, char key1, short key2)
		{
			return Math.Atan(value);
		}

		internal static string ChangeFileExtension<T0, T1>(T1 path, T0 extension, short key1, char key2) where T0 : class where T1 : class
		{
			return Path.ChangeExtension((string)(object)path, (string)(object)extension);
		}
	}
}
