using System.Runtime.InteropServices;

namespace TeldeRix.Network
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class TRWBufferedStream : TRWStreamDecorator
    {
        /// <summary>
        /// AOwnsStream is passed to the base; false leaves AStream's lifetime to the caller.
        /// </summary>
        public TRWBufferedStream(TRWStream AStream, bool AOwnsStream = false)
            : base(AStream, AOwnsStream)
        {
        }

        /// <summary>
        /// Stand-in: the encoded text this decoder would give has no data in this build, so it
        /// returns an empty string.
        /// </summary>
        internal static string DecodeString(string Text, int Mix, int Seed, long Extra)
        {
            return "";
        }

        internal static int MeasureLength<T0>(T0 Text, int Key1, int Key2) where T0 : class
        {
            return ((string)(object)Text).Length;
        }

        /// <summary>
        /// Escapes the five XML special characters; the key arguments are ignored.
        /// </summary>
        internal static string EscapeXml<T0>(T0 Text, char Key1, int Key2) where T0 : class
        {
            return System.Security.SecurityElement.Escape((string)(object)Text);
        }

        internal static bool PointersEqual(System.IntPtr First, System.IntPtr Second, char Key1, int Key2)
        {
            return First == Second;
        }
    }
}
