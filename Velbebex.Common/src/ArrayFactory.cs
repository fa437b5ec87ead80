/// <summary>
/// Picks a loader for a stored number array: the equidistant check runs first, then the
/// non-equidistant one, and whichever loader matches also gets the unit read from the same property
/// bag.
/// </summary>
public class ArrayFactory
{
    public static NumberArray CreateArray(IDataNode propertyBag, ArrayReader reader)
    {
        if (EquidistantNumberArray.CanLoadFrom(propertyBag))
        {
            return LoadDouble(propertyBag);
        }

        if (NonEquidistantArray.CanLoad(propertyBag))
        {
            return LoadNonEquidistant(propertyBag, reader);
        }

        // When neither check matches, callers get null rather than an exception.
        return null;
    }

    static EngineeringUnit GetUnit(IDataNode propertyBag)
    {
        return NumberArray.LoadUnit(propertyBag);
    }
    static NumberArray LoadNonEquidistant(IDataNode propertyBag, ArrayReader reader)
    {
        return NonEquidistantArray.Load(propertyBag, GetUnit(propertyBag), reader);
    }

    static NumberArray LoadDouble(IDataNode propertyBag)
    {
        return EquidistantNumberArray.LoadFrom(propertyBag, GetUnit(propertyBag));
    }
}
