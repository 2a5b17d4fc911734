/*
 * A segment stored as two TFloatPoint values, Start and End.
 */
namespace TeldeRix.Network
{
    public struct TLine
    {
      internal TFloatPoint Start;             
      internal TFloatPoint End;             
    }
}
