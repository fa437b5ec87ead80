/*
 * Computes pixel positions for the upper, lower, rising and falling threshold handles of a trigger
 * display. It converts trigger levels through the capture window's geometric scale and the channel
 * axis transform. BeginSnapshot freezes the upper and lower pixel levels so that, until
 * EndSnapshot, the getters return the frozen values instead of recomputing them. BeginDrag records
 * the four handle positions and each level's offset from the label into its strategy, then creates
 * _initialGeometry. SetGraphSize then moves every handle by the drag offset, and EndDrag writes
 * the result back. SetGraphSize and GetDragOrigin need BeginDrag first, because they read
 * _initialGeometry.
 */
using System;
using System.Drawing;
using Velbebex.GarraRio;

internal partial class ThresholdLine
{
    private readonly TriggerSettingsReader _settingsAdapter;
    private readonly ThresholdStrategy _thresholdStrategy;
    private readonly ThresholdStrategy _lowerThresholdStrategy;
    private readonly ThresholdStrategy _risingHysterysisStrategy;
    private readonly ThresholdStrategy _fallingHysterysisStrategy;
    private readonly IGraphHost _adornmentControl;
    private readonly AxisFinder _axisDataLookup;

    /// <summary>
    /// True between BeginSnapshot and EndSnapshot. While it is set, GetRefLevel and the upper and
    /// lower distance getters use the frozen _initial* values.
    /// </summary>
    private bool _dynamicDraggingInitialised;
    private float _initialThreshold;
    private float _initialLowerThreshold;
    private float _initialRisingDelta;
    private float _initialFallingDelta;
    private float _deltaRising;
    private float _deltaFalling;
    private float _lowerDeltaRising;
    private float _lowerDeltaFalling;
    private PointF _upperPosition;
    private PointF _lowerPosition;
    private PointF _risingPosition;
    private PointF _fallingPosition;
    /// <summary>
    /// This offset is added to all four stored handle positions while _initialGeometry exists.
    /// </summary>
    private SizeF _dragOffset;
    private PositionedSize _initialGeometry;

    public ThresholdLine(TriggerSettingsReader settingsAdapter, ThresholdStrategy thresholdStrategy, ThresholdStrategy lowerThresholdStrategy, ThresholdStrategy risingHysterysisStrategy, ThresholdStrategy fallingHysterysisStrategy, IGraphHost adornmentControl, AxisFinder axisDataLookup, GraphView2 graph)
    {
        _markersGraph = graph;
        _settingsAdapter = settingsAdapter;
        _thresholdStrategy = thresholdStrategy;
        _lowerThresholdStrategy = lowerThresholdStrategy;
        _risingHysterysisStrategy = risingHysterysisStrategy;
        _fallingHysterysisStrategy = fallingHysterysisStrategy;
        _adornmentControl = adornmentControl;
        _axisDataLookup = axisDataLookup;
    }

    public int GetCurrentChannelNumber()
    {
        return TriggerDirectionNames.GetMainSource(GetCurrentGraph());
    }

    public PointF GetLabelPosition()
    {
        if (_initialGeometry != null)
        {
            return _initialGeometry.Bounds;
        }

        return new PointF(GetXStartLocation(), GetRefLevel());
    }

    /// <summary>
    /// Returns the reference level in pixels, or 0 when no axis transform is found. For a trigger
    /// display it is the midpoint of the V0 and V180 levels; for example, levels 2 and 4 give 3,
    /// which is then scaled, converted to a pixel and rounded. Otherwise it is the V0 level alone.
    /// </summary>
    private float GetRefLevel()
    {
        float level = 0.0f;
        if (_settingsAdapter.IsTriggerAdornment())
        {
            if (_dynamicDraggingInitialised)
            {
                // The midpoint of the two dragged lines. For example, with initial levels 100 and
                // 140 and deltas +10 and -10, the result is (110 + 130) / 2 = 120.
                level = (_initialThreshold + _deltaRising + _initialLowerThreshold + _deltaFalling) / 2.0f;
            }
            else
            {
                float threshold = (_settingsAdapter.GetV0().Level + _settingsAdapter.GetV180().Level) / 2;
                float thresholdL = GetCurrentGraph().GeometricScale.Scale(threshold);
                AxisTransform2 pointTransform = _adornmentControl.GetPointTransformFor(GetChannelInfo());
                if (pointTransform != null)
                {
                    level = (float)Math.Round(pointTransform.ToPixel((double)thresholdL));
                }
            }
        }
        else
        {
            float thresholdL = GetCurrentGraph().GeometricScale.Scale(_settingsAdapter.GetV0().Level);
            AxisTransform2 pointTransform = _adornmentControl.GetPointTransformFor(GetChannelInfo());
            if (pointTransform != null)
            {
                level = (float)Math.Round(pointTransform.ToPixel((double)thresholdL));
            }
        }
        return level;
    }

    private Series GetChannelInfo()
    {
        Series chInfo = null;
        // A negative channel number gives no series, and null is then passed on to
        // GetPointTransformFor.
        if (GetCurrentChannelNumber() > -1)
        {
            chInfo = _axisDataLookup.FindAxisById(GetCurrentChannelNumber());
        }

        return chInfo;
    }

    public PointF GetUpperPosition()
    {
        // Outside a container drag the position is computed from the settings. During one, it is
        // the position captured in BeginDrag plus the current offset.
        if (_initialGeometry == null)
        {
            return new PointF(GetXStartLocation(), GetThresholdAdornmentDistance());
        }

        return _upperPosition + _dragOffset;
    }

    private float GetThresholdAdornmentDistance()
    {
        // While the snapshot is on, this returns the frozen pixel level without reading the
        // strategy's setting again.
        if (_dynamicDraggingInitialised)
        {
            return _initialThreshold;
        }
        float thresholdL = GetCurrentGraph().GeometricScale.Scale(_thresholdStrategy.GetThresholdSetting().Level);
        AxisTransform2 pointTransform = _adornmentControl.GetPointTransformFor(GetChannelInfo());
        if (pointTransform != null)
        {
            return pointTransform.ToPixel((double)thresholdL);
        }
        return 0.0f;
    }

    public PointF GetLowerPosition()
    {
        if (_initialGeometry == null)
        {
            return new PointF(GetXStartLocation(), GetThresholdCursorDistance2());
        }

        return _lowerPosition + _dragOffset;
    }

    private float GetThresholdCursorDistance2()
    {
        if (_dynamicDraggingInitialised)
        {
            return _initialLowerThreshold;
        }
        float thresholdL = GetCurrentGraph().GeometricScale.Scale(_lowerThresholdStrategy.GetThresholdSetting().Level);
        AxisTransform2 pointTransform = _adornmentControl.GetPointTransformFor(GetChannelInfo());
        if (pointTransform != null)
        {
            return pointTransform.ToPixel((double)thresholdL);
        }
        return 0.0f;
    }

    public PointF GetRisingPosition()
    {
        if (_initialGeometry == null)
        {
            return new PointF(GetXStartLocation(), GetThresholdCursorDistance3());
        }
        // Keeps the rising handle at least as far from the reference as the falling one. For
        // example, with reference 100, rising 110 and falling 80, deltaV is 10 and delta is 20, so
        // rising moves to 120. The change is written into _risingPosition, so it lasts for later
        // calls.
        float refLevel = GetRefLevel();
        float deltaV = _risingPosition.Y - refLevel;
        float delta = refLevel - _fallingPosition.Y;
        if (deltaV < delta)
        {
            _risingPosition.Y += delta - deltaV;
        }

        return _risingPosition + _dragOffset;
    }

    public PointF GetFallingPosition()
    {
        if (_initialGeometry == null)
        {
            return new PointF(GetXStartLocation(), GetThresholdCursorDistance4());
        }
        // Mirrors GetRisingPosition. For example, with reference 100, rising 130 and falling 90,
        // deltaV is 30 and delta is 10, so falling moves to 70 and the stored value keeps the
        // change.
        float refLevel = GetRefLevel();
        float deltaV = _risingPosition.Y - refLevel ;
        float delta = refLevel - _fallingPosition.Y;
        if (deltaV > delta)
        {
            _fallingPosition.Y -= deltaV - delta;
        }

        return _fallingPosition + _dragOffset;
    }

    /// <summary>
    /// All four levels are read before _dynamicDraggingInitialised is set. Once it is set, the
    /// upper and lower getters return the _initial* fields themselves, so reading them afterwards
    /// would give the earlier values.
    /// </summary>
    public void BeginSnapshot()
    {
        _initialThreshold = GetThresholdAdornmentDistance();
        _initialLowerThreshold = GetThresholdCursorDistance2();
        _initialRisingDelta = GetThresholdCursorDistance3();
        _initialFallingDelta = GetThresholdCursorDistance4();
        // Only the rising and falling deltas start again from zero; the lower deltas keep their
        // last values.
        _deltaRising = 0.0f;
        _deltaFalling = 0.0f;
        _dynamicDraggingInitialised = true;
    }

    public void SetDeltaRising(float newDelta)
    {
        _deltaRising = newDelta;
    }

    public void SetDeltaFalling(float newDelta)
    {
        _deltaFalling = newDelta;
    }

    public void SetLowerDeltaRising(float newDelta)
    {
        _lowerDeltaRising = newDelta;
    }

    public void SetLowerDeltaFalling(float newDelta)
    {
        _lowerDeltaFalling = newDelta;
    }

    public void EndSnapshot()
    {
        _dynamicDraggingInitialised = false;
    }

    public void SetGraphSize(SizeF graphSizeF)
    {
        // Throws a NullReferenceException unless BeginDrag has run and EndDrag has not. The same
        // size becomes both the geometry's size and the offset added to each handle.
        _initialGeometry.SetSize(graphSizeF);
        _dragOffset = graphSizeF;
    }

    private CaptureWindow2 GetCurrentGraph()
    {
        return _settingsAdapter.GetDeviceModelAdapters();
    }

    public PointF GetDragOrigin()
    {
        return _initialGeometry.Origin;
    }

    public void BeginDrag()
    {
        // _initialGeometry is still null while the four getters run, so they compute fresh
        // positions from the settings and not from an older drag.
        _dragOffset = SizeF.Empty;
        _upperPosition = GetUpperPosition();
        _lowerPosition = GetLowerPosition();
        _risingPosition = GetRisingPosition();
        _fallingPosition = GetFallingPosition();
        PointF labelPosition = GetLabelPosition();
        // Each strategy stores its level's pixel offset from the label. For example, an upper
        // level at 80 with the label at 100 stores -20; ClampRising and ClampFalling later
        // subtract these offsets.
        _thresholdStrategy.SetThreshold(GetThresholdAdornmentDistance() - labelPosition.Y);
        _lowerThresholdStrategy.SetThreshold(GetThresholdCursorDistance2() - labelPosition.Y);
        _risingHysterysisStrategy.SetThreshold(GetThresholdCursorDistance3() - labelPosition.Y);
        _fallingHysterysisStrategy.SetThreshold(GetThresholdCursorDistance4() - labelPosition.Y);
        _initialGeometry = new PositionedSize();
        _initialGeometry.SetOrigin(labelPosition);
    }

    public void EndDrag()
    {
        if (_settingsAdapter.IsTriggerAdornment())
        {
            // The thresholds must be written before _initialGeometry is cleared, because only then
            // do the getters still include the drag offset.
            SetUpperThreshold(GetUpperPosition().Y);
            SetLowerThreshold(GetLowerPosition().Y);
        }
        _initialGeometry = null;
    }

    public bool IsContainerMoved()
    {
        // True from BeginDrag until EndDrag.
        return _initialGeometry != null;
    }

    /// <summary>
    /// Returns the position unchanged while either hysteresis strategy is active. Otherwise it
    /// subtracts one stored offset: the lower strategy's when the upper level's pixel value is not
    /// greater than the lower's, and the upper strategy's in the other case. For example, position
    /// 200 with a lower offset of 15 gives 185.
    /// </summary>
    public float ClampRising(float position)
    {
        if (_fallingHysterysisStrategy.IsActive() || _risingHysterysisStrategy.IsActive())
        {
            return position;
        }
        if (GetThresholdAdornmentDistance() <= GetThresholdCursorDistance2())
        {
            return position - _lowerThresholdStrategy.GetThreshold();
        }
        return position - _thresholdStrategy.GetThreshold();
    }

    /// <summary>
    /// Uses the opposite pairing from ClampRising, so the two methods always subtract different
    /// offsets.
    /// </summary>
    public float ClampFalling(float position)
    {
        if (_fallingHysterysisStrategy.IsActive() || _risingHysterysisStrategy.IsActive())
        {
            return position;
        }
        if (GetThresholdAdornmentDistance() <= GetThresholdCursorDistance2())
        {
            return position - _thresholdStrategy.GetThreshold();
        }
        return position - _lowerThresholdStrategy.GetThreshold();
    }
}
