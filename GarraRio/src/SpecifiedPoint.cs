/*
 * Holds a point paired with a LocationSpec for ILocationProvider. Both values are set once in the
 * constructor and only read back through the two properties.
 */
using System.Drawing;

internal struct SpecifiedPoint : ILocationProvider
{
    Point _location;
    LocationSpec _specifiedLocation;

    public SpecifiedPoint(Point location, LocationSpec locationSpec)
    {
        _location = location;
        _specifiedLocation = locationSpec;
    }

    public LocationSpec SpecifiedLocation
    {
        get
        {
            return _specifiedLocation;
        }
    }

    public Point Location
    {
        get
        {
            return _location;
        }
    }
}
