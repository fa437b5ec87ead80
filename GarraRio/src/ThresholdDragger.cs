/*
 * Runs a mouse drag of a threshold handle. StartDrag creates a PositionedSize whose origin is the
 * strategy's current handle position, snapshots the threshold line and locks the strategy. Each
 * Drag stores the offset, passes its height to the strategy and requests a redraw. CompleteDrag
 * turns the clamped end position into a threshold, applies it, then ends the snapshot and unlocks
 * the strategy. A non-null _adornmentGeometry marks a drag in progress, and GetHandlePosition uses
 * it to choose between the line's own position and the dragged position.
 */
using System;
using System.Drawing;
using TriggerDiagram;

internal partial class ThresholdDragger : IDisposable
{
    private readonly TriggerSettingsReader _markTrigHandler;
    private readonly IGraphHost _adornmentControl;
    private readonly AxisFinder _axisDataLookup;
    private readonly MarkerController _markerController;
    private ThresholdLine _thresholdLine;
    private bool _activated;
    private ThresholdStrategy _markTrigStrategy;
    private PositionedSize _adornmentGeometry;
    private PointF _dragOffsetAccount;
    private bool _nothingChanged;

    /// <summary>
    /// Sends the marker's Y to the controller as the threshold, then the handle position. If the
    /// strategy reports that position out of range, Y is replaced by the clamped level and the
    /// controller is marked locked; otherwise it is unlocked. The anchor point always gets the
    /// possibly clamped position.
    /// </summary>
    private void UpdateAdornment()
    {
        _graphController.SetThresholdValue(_markerController.GetMarkerPosition().Y);
        _dragOffsetAccount = GetHandlePosition();
        if (_markTrigStrategy.IsOutOfRange(_dragOffsetAccount, _adornmentControl))
        {
            _dragOffsetAccount.Y = _markTrigStrategy.GetClampedLevel(_adornmentControl);
            _graphController.SetIsLocked(true);
        }
        else
        {
            _graphController.SetIsLocked(false);
        }
        _graphController.SetAnchorPoint(_dragOffsetAccount);
    }

    private void CompleteDrag()
    {
        int channel = TriggerDirectionNames.GetMainSource(_markTrigHandler.GetDeviceModelAdapters());
        // Bounds is the origin plus the stored size, which is the pointer's end position in
        // pixels.
        PointF bounds = _adornmentGeometry.Bounds;
        // The final bounds are clamped, converted from pixels to an axis value (probe units) and to
        // input volts, and applied before the snapshot ends and the strategy is unlocked.
        ApplyThreshold(_markTrigHandler.GetDeviceModelAdapters().GeometricScale.Unscale((float)_adornmentControl.GetPointTransformFor(_axisDataLookup.FindAxisById(channel)).ToAxisValue(_markTrigStrategy.ClampTo(bounds.Y, _adornmentControl, _axisDataLookup))));
        _thresholdLine.EndSnapshot();
        _markTrigStrategy.Unlock();
        // With the geometry cleared, GetHandlePosition goes back to reading the threshold line
        // directly.
        _adornmentGeometry = null;
    }

    private void Drag(SizeF size)
    {
        // SetSize replaces the stored size instead of adding to it, and Bounds is origin plus
        // size. So the size passed in must be the total offset since StartDrag, not a step.
        _adornmentGeometry.SetSize(size);
        _markTrigStrategy.ApplyDrag(size.Height, _thresholdLine, _adornmentControl, _axisDataLookup);
        _adornmentControl.RequestDisplayUpdate();
    }

    private void StartDrag(PointF location)
    {
        _adornmentGeometry = new PositionedSize();
        PointF handlePosition = _markTrigStrategy.GetHandlePosition(_thresholdLine);
        _adornmentGeometry.SetOrigin(handlePosition);
        // The snapshot freezes the line's pixel levels at the handle position just read, so the
        // dragged levels are measured from where the drag began.
        _thresholdLine.BeginSnapshot();
        _markTrigStrategy.Lock();
    }

    private PointF GetHandlePosition()
    {
        if (_adornmentGeometry == null)
        {
            // No drag is running, so the position comes from the line. It is clamped to a pixel
            // only while the line's own container drag is active.
            _dragOffsetAccount = _markTrigStrategy.GetHandlePosition(_thresholdLine);
            if (_thresholdLine.IsContainerMoved())
            {
                _dragOffsetAccount = new PointF(_dragOffsetAccount.X, _markTrigStrategy.ClampToPixel(_dragOffsetAccount.Y, _adornmentControl, _axisDataLookup));
            }
        }
        else
        {
            // During a drag, X stays at the start column and Y is the clamped end of origin plus
            // offset.
            _dragOffsetAccount = new PointF(_adornmentGeometry.Origin.X, _markTrigStrategy.ClampTo(_adornmentGeometry.Bounds.Y, _adornmentControl, _axisDataLookup));
        }
        return _dragOffsetAccount;
    }

    private bool IsDragInProgress()
    {
        return HasDragStarted();
    }

    public void SetStrategy(ThresholdStrategy strategy)
    {
        _markTrigStrategy = strategy;
        // The adapter is given to the strategy before IsActive is read, so the cached active state
        // is read only after the strategy has its settings.
        _markTrigStrategy.SetSettingsAdapter(_markTrigHandler);
        _strategyActive = _markTrigStrategy.IsActive();
    }

    public void SetThresholdLine(ThresholdLine thresholdLine)
    {
        _thresholdLine = thresholdLine;
    }
}
