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
    }
}
