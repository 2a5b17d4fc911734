/*
 * Holds node and link index arrays plus two double percent values.
 */
namespace TeldeRix.Network
{
    public struct TRoute
    {
        public int[] nodes;                
        public int[] links;                  
        public double percent1;              
        public double percent2;              
    }
}
