/*
 * A pair of double coordinates whose equality operators compare x and y exactly, so points that
 * differ by any rounding error are unequal.
 */
namespace TeldeRix.Network
{
    public struct TFloatPoint {
      public double x;                
      public double y;                
      public TFloatPoint(double x, double y) {
        this.x = x;
        this.y = y;
      }

      public static bool operator == (TFloatPoint v1, TFloatPoint v2) {
        return (v1.x == v2.x) && (v1.y == v2.y);
      }

      public static bool operator != (TFloatPoint v1, TFloatPoint v2) {
        return (v1.x != v2.x) || (v1.y != v2.y);
      }
    }
}
