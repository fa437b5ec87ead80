/*
 * Gives an ascending comparison of two property values of any type, then lets CompareOne apply the
 * requested sort direction.
 */
using System;
using System.ComponentModel;

internal partial class PropertyComparer<T>
{
    /// <summary>
    /// Nulls sort first; strings through CompareStrings, other comparable values by their own order.
    /// </summary>
    private static int CompareObjects(object xValue, object yValue, ListSortDirection direction)
    {
        int result;
        // Nulls are settled first, so no member is called on null; null against 5 gives -1.
        if (xValue == null)
            result = yValue == null ? 0 : -1;
        else if (yValue == null)
            result = 1;
        else if (xValue is string && yValue is string)
            result = CompareStrings((string)xValue, (string)yValue);
        else if (xValue is IComparable)
            result = ((IComparable)xValue).CompareTo(yValue);
        else
            result = string.CompareOrdinal(xValue.ToString(), yValue.ToString());
        return CompareOne(result, direction);
    }
}
