/*
 * Defines a three-level exception family of EStreamError, EFilerError and EReadError, each with
 * the four standard exception constructors, so a caller can catch read errors alone or every
 * stream error at once. The two derived classes run TRWMemoryStream.InitializeResolver from a
 * static constructor, which the runtime calls once before the type is first used. They also carry
 * small internal helpers, each of which wraps a single framework call.
 */
namespace TeldeRix.Network
{
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    public class EStreamError : global::System.Exception
    {
        internal static char[] LookupChars;

        public EStreamError()
        {
        }

        public EStreamError(string message)
            : base(message)
        {
        }

        public EStreamError(string message, global::System.Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// The serialization constructor lets the runtime rebuild the exception from
        /// SerializationInfo.
        /// </summary>
        public EStreamError(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }

    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    public class EFilerError : global::TeldeRix.Network.EStreamError
    {
        public EFilerError()
        {
        }

        public EFilerError(string message)
            : base(message)
        {
        }

        public EFilerError(string message, global::System.Exception innerException)
            : base(message, innerException)
        {
        }

        public EFilerError(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Runs once, before the first EFilerError is created or any static member is used; an
        /// exception here would surface as a TypeInitializationException, leaving the type unusable
        /// for the rest of the process.
        /// </summary>
        static EFilerError()
        {
            global::TeldeRix.Network.TRWMemoryStream.InitializeResolver();
        }

        internal static long GetStreamPosition<T0>(T0 stream, char key1, int key2) where T0 : global::System.IO.MemoryStream
        {
            return stream.Position;
        }

        /// <summary>
        /// Reads two bytes at offset in the machine's byte order, so offset must leave two bytes;
        /// with a 4-byte buffer, the largest valid offset is 2.
        /// </summary>
        internal static short ReadInt16(byte[] buffer, int offset, int key1, int key2)
        {
            return global::System.BitConverter.ToInt16(buffer, offset);
        }

        /// <summary>
        /// Returns true when the handles differ.
        /// </summary>
        internal static bool HandlesDiffer(global::System.IntPtr first, nint second, int key1, short key2)
        {
            return first != second;
        }
    }

    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    public class EReadError : global::TeldeRix.Network.EFilerError
    {
        public EReadError()
        {
        }

        public EReadError(string message)
            : base(message)
        {
        }

        public EReadError(string message, global::System.Exception innerException)
            : base(message, innerException)
        {
        }

        public EReadError(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Creating an EReadError triggers both this and the EFilerError static constructor, so
        /// InitializeResolver is reached through each of them.
        /// </summary>
        static EReadError()
        {
            global::TeldeRix.Network.TRWMemoryStream.InitializeResolver();
        }

        internal static void WriteString<T0, T1>(T1 writer, T0 text, char key1, char key2) where T0 : class where T1 : global::System.IO.StreamWriter
        {
            // The cast through object allows any reference type for text, but a text that is not a
            // string throws InvalidCastException.
            writer.Write((string)(object)text);
        }

        internal static global::System.DateTime GetToday(char key1, char key2)
        {
            return global::System.DateTime.Today;
        }

        internal static int GetCodePage<T0>(T0 encoding, int key1, short key2) where T0 : global::System.Text.Encoding
        {
            return encoding.CodePage;
        }
    }
}
