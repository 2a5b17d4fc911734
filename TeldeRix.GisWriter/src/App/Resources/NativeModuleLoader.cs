/*
 * Wraps a native library handle: the constructor stores the path with a zero handle, and Load
 * fills the handle from LoadLibrary, throwing when it comes back zero.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using TeldeRix.Network;

namespace App.Resources
{
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
  internal sealed class NativeModuleLoader
  {
        [DllImport("Kernel32.dll", EntryPoint="LoadLibrary", SetLastError=true)]
	  private static extern IntPtr LoadLibrary(string fileName);

	[DllImport("Kernel32.dll", EntryPoint="GetProcAddress", SetLastError =
true)]
	  private static extern IntPtr GetProcAddress(IntPtr module, string procName);

    /// <summary>
    /// Loads the library at path into the handle, throwing if LoadLibrary returns a null handle.
    /// </summary>
    private void Load(string path)
	    {
			this.handle.NativeValue = NativeModuleLoader.LoadLibrary(path);
			if (TRWBufferedStream.PointersEqual(this.handle.NativeValue, IntPtr.Zero, '\n', 111))
			{
			    // The message puts the path between two decoded strings and ends with the text of
			    // a Win32Exception.
			    throw new Exception(TGISWriteSHP.DecodeString(0, 2, null, 944529737) + path + TGISWriteMITAB.DecodeString(null, 6L, 7, 664097506) + new Win32Exception(BitSetHelpers.ReadErrorCode('\u033C', 789)).Message);
			}
		}
		public NativeModuleLoader(string path)
		{
			this.handle = new TRWHandleStream.NativeHolder();
			// No library is loaded here; the handle stays zero until Load runs.
			this.handle.NativeValue = IntPtr.Zero;
			this.libraryPath = path;
		}

		private string libraryPath;
		private TRWHandleStream.NativeHolder handle;
  }
}
