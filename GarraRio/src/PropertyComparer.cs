/*
 * Orders items for the binding list's sort, either by one property and direction or by a chain of
 * sort descriptions, depending on which constructor was used. For each compared property,
 * PacketRecord items are first read through GetPropertyContentBasedOnDataProperty using the
 * descriptor's DisplayName. When both items yield text, that text is compared; otherwise the
 * descriptor's raw values are compared. Both paths pass the pair and the direction to
 * CompareObjects.
 */
using System;

using System.Collections.Generic;

using System.ComponentModel;

/// <summary>
/// This is the comparer for the filtering list.
/// </summary>
internal partial class PropertyComparer<T>:IComparer<T>
{
    private readonly ListSortDescriptionCollection sortCollection;
    private readonly PropertyDescriptor propertyDescriptor;
    private readonly ListSortDirection sortDirection;
    private readonly Dictionary<string, string[]> strings;

    public PropertyComparer(PropertyDescriptor propDesc,
        ListSortDirection direction)
    {
        this.propertyDescriptor = propDesc;
        this.sortDirection = direction;
        this.strings = new Dictionary<string, string[]>();
    }

    public PropertyComparer(ListSortDescriptionCollection sortCollection)
    {
        this.sortCollection = sortCollection;
        this.strings = new Dictionary<string, string[]>();
    }

    /// <summary>
    /// The single-property path takes precedence. When the sort collection has no entries, or
    /// neither field is set, every pair compares equal.
    /// </summary>
    int IComparer<T>.Compare(T x, T y)
    {
        if (propertyDescriptor != null)
        {
            object xValue = propertyDescriptor.GetValue(x);
            object yValue = propertyDescriptor.GetValue(y);

            bool stringOperation;

            object stringX = null;
            object stringY = null;

            PacketRecord content = x as PacketRecord;
            
            if (content != null)
            {
                // Null when the item is not a PacketRecord, and then the raw values are compared
                // below.
                stringX = content.GetPropertyContentBasedOnDataProperty(propertyDescriptor.DisplayName);
            }

            content = y as PacketRecord;
            if (content != null)
            {
                stringY = content.GetPropertyContentBasedOnDataProperty(propertyDescriptor.DisplayName);
            }

            // if we can do comparsions as strings
            if (stringX != 	null &&
                stringY != null)
            {
                stringOperation = true;
            }
            else
            {
                stringOperation = false;
            }

            return stringOperation
                ? CompareObjects(stringX, stringY, sortDirection)
                : CompareObjects(xValue, yValue, sortDirection);
        }
        else if (sortCollection != null)
        {
            if (sortCollection.Count > 0)
            {
                // compare them for each of the lists in the sort descriptor
                return CompareObject(x, y, 0);
            }
        }
        return 0;
    }

    /// <summary>
    /// Compares the items on the sort description at the given index.
    /// </summary>
    private int CompareObject(T x, T y,int index)
    {
        if (index >= sortCollection.Count)
        {
            return 0;
        }
        ListSortDescription sortDesc = sortCollection[index];

        object xValue = sortDesc.PropertyDescriptor.GetValue(x);
        object yValue = sortDesc.PropertyDescriptor.GetValue(y);

        int result;

        bool stringOperation;

        object stringX = null;
        object stringY = null;

        PacketRecord content = x as PacketRecord;

        if (content != null)
        {
            stringX = content.GetPropertyContentBasedOnDataProperty(
                sortDesc.PropertyDescriptor.DisplayName);
        }

        content = y as PacketRecord;

        if (content != null)
        {
            stringY = content.GetPropertyContentBasedOnDataProperty(
                sortDesc.PropertyDescriptor.DisplayName);
        }

        // if we can do comparsions as strings
        if (stringX != null &&
            stringY != null)
        {
            stringOperation = true;
        }
        else
        {
            stringOperation = false;
        }

        // Do the actual compare
        result = stringOperation
                ? CompareObjects(stringX, stringY, sortDesc.SortDirection)
                : CompareObjects(xValue, yValue, sortDesc.SortDirection);

        // If the comparison is the same, compare with the
        // property down the list.
        return (result == 0) ? CompareObject(x, y, ++index) : result;
    }

    /// <summary>
    /// Compares numerically only when both strings parse as int, so "9" sorts before "10". If
    /// either fails to parse, as with "10" and "9a", ordinary string ordering applies and "10"
    /// comes first.
    /// </summary>
    private static int CompareStrings(string xObj,string yObj)
    {
        int intRx;
        if (!int.TryParse(xObj, out intRx))
        {
            // not numerical comperator - use default
            return xObj.CompareTo(yObj);
        }
        int intRy;
        if (!int.TryParse(yObj, out intRy))
        {
            return xObj.CompareTo(yObj);
        }

        return intRx.CompareTo(intRy);
    }

    /// <summary>
    /// Keeps a comparison result as it is for ascending and negates it for descending, so 1 becomes
    /// -1.
    /// </summary>
    private static int CompareOne(int num1, ListSortDirection direction)
    {
        if (direction == ListSortDirection.Ascending)
        {
            return num1;
        }

        return num1 * -1;
    }
}
