/*
 * Option sets for distance units, routing criteria, isochrone modes, approach direction and how
 * route parts are joined.
 */
namespace TeldeRix.Kernel
{
    public enum TDistanceUnit { duKm, duMiles }

    public enum TRouteCriteria { rcDist, rcTime, rcCost }

    public enum TIsoChrone { icNormal, icList, icListN, icNearest, icNearestOpen }

    public enum TApproach { apIgnore, apForward, apReverse }

    public enum TConcatenationMode { cmCompact, cmCompactOffRoad, cmDrivingDirections, cmSeparate }
}
