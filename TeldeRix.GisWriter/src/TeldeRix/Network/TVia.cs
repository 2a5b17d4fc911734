/*
 * Pairs a name string with a float time value.
 */
namespace TeldeRix.Network
{
    public struct TVia
    {
        public string Name;                   
        public float Time;                    
    }
}
