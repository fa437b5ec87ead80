using System.Drawing;

/// <summary>
/// The hysteresis lines' positions, the handles' column and the drop of the dragged levels.
/// </summary>
internal partial class ThresholdLine
{
    private readonly GraphView2 _markersGraph;

    /// <summary>
    /// The handles sit at the right edge of the plot.
    /// </summary>
    private float GetXStartLocation()
    {
        return _adornmentControl.InnerArea.Right;
    }

    private float LevelToPixel(float level)
    {
        AxisTransform2 pointTransform = _adornmentControl.GetPointTransformFor(GetChannelInfo());
        if (pointTransform != null)
        {
            return pointTransform.ToPixel((double)GetCurrentGraph().GeometricScale.Scale(level));
        }
        return 0.0f;
    }

    private float GetThresholdCursorDistance3()
    {
        if (_dynamicDraggingInitialised)
        {
            return _initialRisingDelta;
        }
        return LevelToPixel(_risingHysterysisStrategy.GetThresholdSetting().Level);
    }

    private float GetThresholdCursorDistance4()
    {
        if (_dynamicDraggingInitialised)
        {
            return _initialFallingDelta;
        }
        return LevelToPixel(_fallingHysterysisStrategy.GetThresholdSetting().Level);
    }

    /// <summary>
    /// Sets the upper threshold to the level at the given pixel row.
    /// </summary>
    private void SetUpperThreshold(float position)
    {
        _thresholdStrategy.ApplyLevel(PixelToLevel(position));
    }

    private void SetLowerThreshold(float position)
    {
        _lowerThresholdStrategy.ApplyLevel(PixelToLevel(position));
    }

    private float PixelToLevel(float position)
    {
        return GetCurrentGraph().GeometricScale.Unscale((float)_adornmentControl.GetPointTransformFor(GetChannelInfo()).ToAxisValue(position));
    }

    public int GetSeriesIndex()
    {
        return GetCurrentChannelNumber();
    }

    public bool IsDragging()
    {
        return _initialGeometry != null;
    }

    public void Offset(SizeF offset)
    {
        SetGraphSize(offset);
    }
}
