using System;
using System.Collections.Generic;

/// <summary>
/// One axis column slot on a side of the graph: the series ids it shows, its width and its
/// offset from the side's edge. A slot with no series is empty and takes no space.
/// </summary>
internal class LayoutElement
{
    private readonly List<Guid> axisIds = new List<Guid>();
    private float size;
    private float offset;

    public LayoutElement()
    {
    }

    public LayoutElement(LayoutElement copyFrom)
    {
        axisIds.AddRange(copyFrom.axisIds);
        size = copyFrom.size;
        offset = copyFrom.offset;
    }

    public List<Guid> AxisIds()
    {
        return axisIds;
    }

    public bool IsFilled()
    {
        return axisIds.Count > 0;
    }

    public float Size()
    {
        return size;
    }

    /// <summary>
    /// The scale is the width of one axis column.
    /// </summary>
    public void ApplyScale(float scale)
    {
        size = scale;
    }

    public float Offset()
    {
        return offset;
    }

    public void SetOffset(float value)
    {
        offset = value;
    }
}
