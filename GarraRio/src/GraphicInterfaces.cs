/*
 * Declares the contracts that plot graphics use: marker pair activation, callbacks for going over
 * the X and Y limits together with the limit buffers, dragging with int cursor ids, selection at a
 * point into an accumulator, tooltip lookup, line visibility, precision formatting and bitmap
 * creation.
 */
using System.Drawing;

internal interface IMarkerPairTarget
{
    bool SetActiveMarkerPair(Series axisData, MarkerPair markerPair);
}

internal interface ILimitListener
{
    void OverXLimit(float overValue);

    void OverYLimit(float overValue);

    IIndexBuffer<float> XLimits { get; }

    IIndexBuffer<float> YLimits { get; }
}

/// <summary>
/// StartDrag takes an integer screen point but MoveBy takes a float offset. The live trigger handle
/// in this document ignores MoveBy until StartDrag has run.
/// </summary>
internal interface IDraggable
{
    void StartDrag(Point point);

    void MoveBy(SizeF offset);

    void EndDrag();

    int GetDragCursor(Point location);

    int GetDraggingCursor();

    bool CanDrag { get; }

    bool UsePointerTool { get; }
}

internal interface IPointSelectable
{
    void SelectObjectsAtPoint(PointF point, ISelectionAccumulator accumulator);
}

/// <summary>
/// Collect takes a plain object, so any graphic type can be gathered. The live trigger handle
/// passes itself when the point is near it.
/// </summary>
internal interface ISelectionAccumulator
{
    void Collect(object graphicObject);
}

internal interface IToolTipHost
{
    IToolTipLocatable GetToolTipProvider();
}

internal interface ILineVisibility
{
    bool IsLineVisible { get; }
}

internal interface IPrecisionFormatter
{
    string FormatBestPrecision();
}

internal interface IGraphicsHost
{
    Graphics CompatGraphics { get; }

    Bitmap CreateBitmaps(Bitmap bitmap, Color transparent);
}

internal interface IMarkerFormatter
{
    void Format(IPrecisionFormatter markerAdornment);

    void SetInactive();
}
