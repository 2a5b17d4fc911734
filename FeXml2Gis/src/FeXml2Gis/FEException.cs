using System;

namespace FleetEngine
{
    /// <summary>
    /// A plan that cannot be turned into GIS files.
    /// </summary>
    public class FEException : Exception
    {
        public FEException(string message)
            : base(message)
        {
        }
    }
}
