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
    }
}
