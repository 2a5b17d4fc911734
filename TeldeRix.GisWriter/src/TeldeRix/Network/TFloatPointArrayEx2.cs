/*
 * Groups a point array and point count with two double offsets, two byte fields, a capacity and a
 * version number; the struct only holds these values and defines no behaviour of its own.
 */
namespace TeldeRix.Network
{
    public struct TFloatPointArrayEx2 {
      internal TFloatPoint[] Points;                                          
      internal int PointCount;                                                    
      internal double OffsetX;                                                       
      internal double OffsetY;                                                       
      internal byte flags;                                              
      internal byte mode;                                                
      internal int capacity;                                                
      internal int version;                                             
    }
}
