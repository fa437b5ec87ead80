using System.ComponentModel;

/// <summary>
/// Shows a range in property grids with its Min and Max expandable.
/// </summary>
public class RangeConverter : ExpandableObjectConverter
{
}
