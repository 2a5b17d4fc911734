/*
 * Opens a named file as a TRWHandleStream by turning the bit flags in Mode into FileMode,
 * FileAccess and FileShare values, then builds the FileStream and its StreamReader directly.
 */
namespace TeldeRix.Network {
	using System.IO;


	using System.Runtime.InteropServices;

	using Microsoft.Win32.SafeHandles;

	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class TRWFileStream : TRWHandleStream {
		static TRWFileStream() {
			TRWMemoryStream.InitializeResolver();
		}

		public TRWFileStream(string FileName, ushort Mode) : this(FileName, Mode, 0) {
		}

		/// <summary>
		/// Passing null makes the base constructor skip its handle setup, so FStream and FReader
		/// are created here instead and FHandle stays null; Dispose then has no separate handle to
		/// release.
		/// </summary>
		public TRWFileStream(string FileName, ushort Mode, uint Rights) : base(null) {
			FileMode FileOpenMode = default(FileMode);
			FileAccess FileAccess = default(FileAccess);
			// fmCreate has every bit set, including those of fmOpenWrite and fmOpenReadWrite, so it
			// must be tested first. It creates or truncates the file for read and write.
			if ((Mode & __Global.fmCreate) == __Global.fmCreate)
			{
				FileOpenMode = FileMode.Create;
				FileAccess = FileAccess.ReadWrite;
			}
			else if ((Mode & __Global.fmOpenWrite) == __Global.fmOpenWrite)
			{
				FileOpenMode = FileMode.Open;
				FileAccess = FileAccess.Write;
			}
			else if ((Mode & __Global.fmOpenReadWrite) == __Global.fmOpenReadWrite)
			{
				FileOpenMode = FileMode.Open;
				FileAccess = FileAccess.ReadWrite;
			}
			else
			{
				FileOpenMode = FileMode.Open;
				FileAccess = FileAccess.Read;
			}
			FileShare Share = default(FileShare);
			if ((Mode != 0) & ((Mode & 0) == 0))
			{
				Share = FileShare.ReadWrite;
			}
			else if ((Mode & __Global.fmShareDenyWrite) == __Global.fmShareDenyWrite)
			{
				Share = FileShare.Read;
			}
			else if ((Mode & __Global.fmShareDenyRead) == __Global.fmShareDenyRead)
			{
				Share = FileShare.Write;
			}
			else if ((Mode & __Global.fmShareDenyNone) == __Global.fmShareDenyNone)
			{
				Share = FileShare.ReadWrite;
			}
			else
			{
				Share = FileShare.None;
			}
			// The FileStream constructor throws if FileMode.Open finds no file or if the share
			// mode conflicts with another open handle; FReader wraps this same stream, so reading
			// through it moves the shared position.
			FStream = new System.IO.FileStream(FileName, FileOpenMode, FileAccess, Share);
			FReader = new System.IO.StreamReader(FStream);
		}
	}
}
