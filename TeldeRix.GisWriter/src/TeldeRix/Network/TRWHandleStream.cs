/*
 * Wraps a System.IO.FileStream and maps the base stream operations onto it. The FileStream is
 * either built from a SafeFileHandle passed to the constructor or set up by a derived class such
 * as TRWFileStream. A StreamReader over the same stream serves ReadLine, WriteLine writes text
 * through a short-lived StreamWriter, and Write reports the bytes written as the change in file
 * position. Dispose releases the stream, the reader and the handle, and then sets FStream to null.
 */
namespace TeldeRix.Network {
	using System;

	using System.IO;

	using Microsoft.Win32.SafeHandles;


	using System.Runtime.InteropServices;

	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class TRWHandleStream : TRWStream {
		internal sealed class NativeHolder {
			internal IntPtr NativeValue;
			internal NativeHolder() {
			}
		}

		internal static byte[] GetMemoryBytes<T0>(T0 stream, int check1, char check2) where T0 : System.IO.MemoryStream {
			return stream.GetBuffer();
		}

		internal static byte[] ToByteArray<T0>(T0 stream, char check1, char check2) where T0 : System.IO.MemoryStream {
			return stream.ToArray();
		}

		internal static bool TryParseDouble<T0, T1>(T1 text, System.Globalization.NumberStyles styles, T0 provider, ref double value, char check1, int check2) where T0 : System.IFormatProvider where T1 : class {
			return double.TryParse((string)(object)text, styles, provider, out value);
		}

		/// <summary>
		/// A static constructor runs once before the type is first used, so InitializeResolver has
		/// run before any instance exists.
		/// </summary>
		static TRWHandleStream() {
			TRWMemoryStream.InitializeResolver();
		}

		protected SafeFileHandle FHandle;

		protected FileStream FStream;

		protected StreamReader FReader;

		protected SafeFileHandle GetHandle() {
			return global::App.Resources.TextLogWriter.GetFileHandle<System.IO.FileStream>(FStream, 505, 476);
		}

		protected override void SetSize(long NewSize) {
			TRWCustomMemoryStream.SetFileLength<System.IO.FileStream>(FStream, NewSize, 528, 638);
		}

		protected internal override string ReadLine() {
			return TGISWriteMITAB.ReadLineFrom<System.IO.StreamReader>(FReader, 'ͥ', 857);
		}

		protected internal override void WriteLine(string Value) {
			// The writer is flushed but not disposed, because disposing a StreamWriter also closes
			// the FileStream it wraps.
			System.IO.StreamWriter Writer = new System.IO.StreamWriter(FStream);
			TRWNetStream.WriteTextTo<string, System.IO.TextWriter>(Writer, Value, 'ϰ', 931);
			Writer.Flush();
		}

		public TRWHandleStream(SafeFileHandle AHandle) : base() {
			// With a null handle nothing is created here, and FStream and FReader stay null until
			// a derived constructor sets them.
			if (AHandle != null) {
				FHandle = AHandle;
				FStream = new System.IO.FileStream(FHandle, System.IO.FileAccess.ReadWrite);
				FReader = new System.IO.StreamReader(FStream);
			}
		}

		public override int Read(ref byte[] Buffer, int Count) {
			return global::App.Resources.FileWriterBase.ReadFromStream<System.IO.FileStream>(FStream, Buffer, 0, Count, 576, 617);
		}

		public override int Write(byte[] Buffer, int Count) {
			// The result is the change in file position: a position of 100 before the write and
			// 164 after it gives 64.
			int Result = (int)TGISWriteMITAB.GetFilePosition<System.IO.FileStream>(FStream, 938, 896);
			global::App.Resources.ResourceStrings.WriteBlock<System.IO.FileStream>(FStream, Buffer, 0, Count, 456, 456);
			Result = (int)checked(TGISWriteMITAB.GetFilePosition<System.IO.FileStream>(FStream, 532, 574) - Result);
			return Result;
		}

		public override long Seek(long Offset, SeekOrigin Origin) {
			return global::App.Resources.TextLogWriter.SeekFile<System.IO.FileStream>(FStream, Offset, Origin, 785, 865);
		}

		public override void Dispose() {
			if (FStream != null) {
				TGISWriteArray.FlushFile<System.IO.FileStream>(FStream, '\u0085', 'à');
				global::App.Resources.ResourceStrings.CloseStream<System.IO.Stream>(FStream, 'Ė', 297);
				StreamReader Reader = FReader;
				if (Reader != null) {
					EWriteError.DisposeReader<System.IO.TextReader>(Reader, 355, 382);
				}
				SafeFileHandle Handle = FHandle;
				if (Handle != null) {
					Handle.Dispose();
				}
				// Clearing FStream makes a second Dispose skip this block while still calling
				// base.Dispose.
				FStream = null;
			}
			base.Dispose();
		}

		public SafeFileHandle Handle {
			get {
				return GetHandle();
			}
		}

		public FileStream Stream {
			get {
				return FStream;
			}
		}

	}
}
