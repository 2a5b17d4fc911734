/*
 * Holds the four edges of an axis-aligned rectangle as public doubles.
 */
namespace TeldeRix.Network
{
    /// <summary>
    /// Bounding rectangle in point coordinates.
    /// </summary>
    public struct TFloatRect {
      public double xmin;                     
      public double ymin;                     
      public double xmax;                     
      public double ymax;                     
      /// <summary>
      /// Takes xmin, ymin, xmax, ymax in that order and stores them without checking that each
      /// minimum is below its maximum.
      /// </summary>
      public TFloatRect(double xmin, double ymin, double xmax, double ymax) {
        this.xmin = xmin;
        this.ymin = ymin;
        this.xmax = xmax;
        this.ymax = ymax;
      }
    }
}
