using System.Drawing;

/// <summary>
/// Defines a location. 
/// 
/// A location has two components: a location point and a delimiter describing
/// where that location is measured from.
/// </summary>
internal partial struct Position : ILocatable
{
    public Position(Point location, LocationSpec locationSpec)
    {
        // A Point is copied, so later changes to the caller's value do not affect this one.
        this.location = location;
        this.locationSpec = locationSpec;
    }


    public LocationSpec SpecifiedLocation => locationSpec;


    public Point Location => location;
}
