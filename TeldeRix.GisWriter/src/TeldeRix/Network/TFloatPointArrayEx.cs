/*
 * Holds a TFloatPoint array together with a separate integer count field.
 */
namespace TeldeRix.Network
{
    public struct TFloatPointArrayEx {
      public TFloatPoint[] Pnt;             
      public int Count;
    }
}
