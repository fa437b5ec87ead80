/*
 * Holds a pair's rulers in the order they were added, telling each ruler its pair through SetPair,
 * plus the hovered, selected and lock state. Line1 and Line2 return null while a ruler is missing.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Two rulers of one axis; the grid shows their values and their difference.
/// </summary>
internal class MarkerPair : IDisposable
{
    private readonly List<AxisSample> lines = new List<AxisSample>(2);
    private AxisSample hovered;
    private AxisSample selected;
    private bool locked;

    public MarkerPair()
    {
    }

    /// <summary>
    /// Copies both rulers into another marker group.
    /// </summary>
    public MarkerPair(MarkerPair copyFrom, MarkerGroup markersModel)
    {
        // Copies only the rulers and the lock; hovered and selected start empty.
        foreach (AxisSample line in copyFrom.lines)
        {
            AddMarker(line.CopyToNewModel(markersModel));
        }
        locked = copyFrom.locked;
    }

    public void AddMarker(AxisSample marker)
    {
        marker.SetPair(this);
        lines.Add(marker);
    }

    public AxisSample Line1()
    {
        return lines.Count > 0 ? lines[0] : null;
    }

    public AxisSample Line2()
    {
        return lines.Count > 1 ? lines[1] : null;
    }

    public AxisSample GetFirst()
    {
        return Line1();
    }

    public AxisSample GetSecond()
    {
        return Line2();
    }

    public bool Contains(AxisSample marker)
    {
        return lines.Contains(marker);
    }

    public void SetHovered(AxisSample marker)
    {
        hovered = marker;
    }

    public void SetSelected(AxisSample marker)
    {
        selected = marker;
    }

    public bool Locked()
    {
        return locked;
    }

    public void Locked(bool value)
    {
        locked = value;
    }

    public string GetMarkerName(AxisSample marker)
    {
        // Gives the name plus the 1-based place, so the second ruler gets " 2". A marker not in
        // the pair gets " 0".
        return marker.Name() + " " + (lines.IndexOf(marker) + 1);
    }

    /// <summary>
    /// The distance between the two rulers in axis units.
    /// </summary>
    public float GetTimeDifference()
    {
        // Needs both rulers. Their order does not matter, so 1.5 and 4.0 give 2.5 either way.
        return (float)Math.Abs(Line2().Data() - Line1().Data());
    }

    public void Dispose()
    {
        // Drops references only; the rulers themselves are not disposed here.
        lines.Clear();
        hovered = null;
        selected = null;
    }
}
