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
			// Writer is read into a local before each step, so a null field skips that step and a
			// second Dispose call does nothing.
			StreamWriter writer = Writer;
			if (writer != null)
			{
				BitSetHelpers.StringLookup.FlushWriter<StreamWriter>(writer, 314, 282);
			}
			// Writer is read again rather than reusing the first local, so closing still runs on
			// whatever the field holds after the flush step.
			StreamWriter closing = Writer;
			if (closing != null)
			{
				StringTable.CloseWriter<TextWriter>(closing, 320, 267);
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
