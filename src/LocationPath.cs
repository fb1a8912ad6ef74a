using System;

/// <summary>
/// Road between two map locations; each end lists it among its waypoints.
/// </summary>
[Serializable]
public class LocationPath
{
    public Location from;
    public Location to;

    public LocationPath(Location from, Location to)
    {
        this.from = from;
        this.to = to;
    }

    /// <summary>
    /// The other end of the road, seen from the given location.
    /// </summary>
    public Location getConection(Location location)
    {
        return location == from ? to : from;
    }
}
