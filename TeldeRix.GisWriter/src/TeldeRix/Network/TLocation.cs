/*
 * Pairs an integer link with a double percent value.
 */
namespace TeldeRix.Network
{
    public struct TLocation {
      public int link;                
      public double percent;         
    }
}
