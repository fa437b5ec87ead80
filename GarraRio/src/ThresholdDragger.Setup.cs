using System.Drawing;

/// <summary>
/// The dragger's handle on the graph: dragging it moves the threshold line, and the drop sets the
/// trigger level.
/// </summary>
internal partial class ThresholdDragger
{
    private readonly TriggerThresholdHandle _graphController;

    private bool _strategyActive;

    public ThresholdDragger(TriggerSettingsReader settingsReader, IGraphHost adornmentControl, AxisFinder axisDataLookup, MarkerController markerController)
    {
        _markTrigHandler = settingsReader;
        _adornmentControl = adornmentControl;
        _axisDataLookup = axisDataLookup;
        _markerController = markerController;
        // The handle moves by steps; Drag takes the offset from the drag's start.
        _graphController = new TriggerThresholdHandle(adornmentControl, p => StartDrag(p), step => Drag(_adornmentGeometry.Size + step), CompleteDrag);
    }

    /// <summary>
    /// The handle the graph surface hit-tests and drags.
    /// </summary>
    public TriggerThresholdHandle Handle
    {
        get { return _graphController; }
    }

    /// <summary>
    /// Shows the handle while its strategy is active (as the trigger stands now) and moves it to
    /// the line.
    /// </summary>
    public void Update()
    {
        _strategyActive = _markTrigStrategy.IsActive();
        _graphController.SetVisible(_strategyActive);
        if (_strategyActive && !IsDragInProgress())
        {
            UpdateAdornment();
        }
    }

    private bool HasDragStarted()
    {
        return _adornmentGeometry != null;
    }

    /// <summary>
    /// The dropped level, in the trigger source's volts, becomes the threshold the strategy
    /// stands for.
    /// </summary>
    private void ApplyThreshold(float level)
    {
        _markTrigStrategy.ApplyLevel(level);
    }

    /// <summary>
    /// A drag under way is dropped without setting a level.
    /// </summary>
    public void Dispose()
    {
        if (HasDragStarted())
        {
            _thresholdLine.EndSnapshot();
            _markTrigStrategy.Unlock();
            _adornmentGeometry = null;
        }
        _graphController.SetVisible(false);
    }
}
