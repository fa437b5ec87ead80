using System;
using System.Drawing;
using Velbebex.GarraRio.Drawing;

/// <summary>
/// A ruler: waits at its indicator until dragged onto the plot, then holds a value normalised to
/// the visible range of its axis.
/// </summary>
internal abstract class AxisSample : IGraphicSelectable, IDraggable, ILimitListener, IPrecisionFormatter
{
    internal delegate void MarkerCallback(AxisSample marker);

    private const float HitDistance = 3f;
    private const float IndicatorSpacing = 12f;
    protected const float switchThreshold = 4f;

    protected IGraphHost graphControl;
    protected bool isPlaced;
    protected double currentValue;
    private MarkerPair pair;
    private MarkerGroup group;
    private MarkerCallback hoverHandler;
    private MarkerCallback clickHandler;
    private readonly MarkerTitle title = new MarkerTitle();
    private readonly MarkerTitle secondTitle = new MarkerTitle();
    private PointF dragStart;
    private SizeF dragOffset;
    private float markerPosition;

    protected AxisSample(IGraphHost control, MarkerGroup markersModel, MarkerPair markerPair)
    {
        graphControl = control;
        group = markersModel;
        pair = markerPair;
    }

    protected AxisSample(AxisSample copyFrom, MarkerGroup markersModel)
    {
        graphControl = copyFrom.graphControl;
        group = markersModel;
        isPlaced = copyFrom.isPlaced;
        currentValue = copyFrom.currentValue;
    }

    /// <summary>
    /// A ruler of the time axis, or with a series one of that series' vertical axis.
    /// </summary>
    public static AxisSample Create(IGraphHost host, MarkerGroup markersModel, MarkerPair markerPair)
    {
        return new TimeMarker(host, markersModel, markerPair);
    }

    public static AxisSample Create(IGraphHost host, MarkerGroup markersModel, Series axisData, MarkerPair markerPair)
    {
        return new VerticalMarker(host, markersModel, axisData, markerPair);
    }

    protected IGraphHost Host
    {
        get { return graphControl; }
    }

    protected float MarkerPosition
    {
        get { return isPlaced ? PositionAtValue(currentValue) : markerPosition; }
    }

    protected abstract PointF OrientedLocation(float pos);
    protected abstract float PositionAtValue(double value);
    protected abstract Point IndicatorPosition();
    protected abstract double MaxVisible { get; }
    protected abstract double MinVisible { get; }
    protected abstract SizeF CalculateOffsetManually(double value);
    protected abstract PointF GetDragStartPoint();
    public abstract ILocationProvider GetToolTipLocation();
    protected abstract double QuantiseValue(double value);
    protected abstract string TraceName { get; }
    protected abstract double RealValue { get; }
    protected abstract string FormatUsing(AxisLabelFormatter formatter, double value);
    protected abstract float MoveToIndicatorPosition();
    public abstract int GetDragCursor(Point location);
    protected abstract double CalculateValue(PointF location);
    protected abstract double NormalisedVal(double value);
    protected abstract bool IsSwitchFromIndicatorToMarker(SizeF offset);
    protected abstract int CalculateDragBackOnDistance(float overValue);
    public abstract AxisSample CopyToNewModel(MarkerGroup markersModel);

    public virtual void OverXLimit(float overValue)
    {
    }

    public virtual void OverYLimit(float overValue)
    {
    }

    public IIndexBuffer<float> XLimits { get { return new ValueLimits<float>(Host.InnerArea.Left, Host.InnerArea.Right); } }

    public IIndexBuffer<float> YLimits { get { return new ValueLimits<float>(Host.InnerArea.Top, Host.InnerArea.Bottom); } }

    /// <summary>
    /// Dragged past the edge of the control, the ruler goes back to its indicator.
    /// </summary>
    protected void BeginDragBack(float overValue)
    {
        if (CalculateDragBackOnDistance(overValue) < 0)
        {
            ResetPosition();
        }
    }

    /// <summary>
    /// The indicators of a pair sit side by side, the second one step further right.
    /// </summary>
    protected float IndicatorX()
    {
        int index = pair != null && pair.GetSecond() == this ? 2 : 1;
        return Host.InnerArea.Left + index * IndicatorSpacing;
    }

    public MarkerPair Pair()
    {
        return pair;
    }

    internal void SetPair(MarkerPair markerPair)
    {
        pair = markerPair;
    }

    public void SetGroup(MarkerGroup markersModel)
    {
        group = markersModel;
    }

    public void SetHost(IGraphHost host)
    {
        graphControl = host;
    }

    /// <summary>
    /// An unplaced ruler starts at its indicator.
    /// </summary>
    public void InitializeAxes()
    {
        if (!isPlaced)
        {
            markerPosition = MoveToIndicatorPosition();
        }
    }

    public void SetHoverHandler(MarkerCallback handler)
    {
        hoverHandler = handler;
    }

    public void SetClickHandler(MarkerCallback handler)
    {
        clickHandler = handler;
    }

    public MarkerTitle Title()
    {
        return title;
    }

    public MarkerTitle SecondTitle()
    {
        return secondTitle;
    }

    public string Name()
    {
        return TraceName;
    }

    /// <summary>
    /// The ruler's value in axis units; NaN while it is not placed.
    /// </summary>
    public double Data()
    {
        return isPlaced ? RealValue : double.NaN;
    }

    public double GetValue()
    {
        return currentValue;
    }

    public bool IsFloatValueSet()
    {
        return isPlaced;
    }

    public bool IsVisible()
    {
        if (!isPlaced)
        {
            return false;
        }
        double value = RealValue;
        return value >= MinVisible && value <= MaxVisible;
    }

    /// <summary>
    /// Places the ruler at a value typed in axis units.
    /// </summary>
    public void SetValue(double value)
    {
        isPlaced = true;
        currentValue = NormalisedVal(QuantiseValue(value));
        Changed();
    }

    public void ResetPosition()
    {
        isPlaced = false;
        currentValue = 0d;
        markerPosition = MoveToIndicatorPosition();
        Changed();
    }

    public string FormatBestPrecision()
    {
        return FormatUsing(Host.Formatter, RealValue);
    }

    /// <summary>
    /// A ruler that is not placed or lies outside the visible range is written as inactive.
    /// </summary>
    public void Accept(IMarkerFormatter formatter)
    {
        if (IsVisible())
        {
            formatter.Format(this);
        }
        else
        {
            formatter.SetInactive();
        }
    }

    public MarkerTextBuilder CreateTextBuilder()
    {
        return new MarkerTextBuilder(this);
    }

    private void Changed()
    {
        if (group != null)
        {
            group.RaiseChanged();
        }
        if (graphControl != null)
        {
            graphControl.RequestDisplayUpdate();
        }
    }

    /// <summary>
    /// Paints the ruler: a placed one in view as a line across the plot with its value, one not
    /// placed as the box of its indicator.
    /// </summary>
    public void Draw(Graphics graphics, Pen pen, Font font)
    {
        RectangleF plot = Host.AxisLayout.PlotArea();
        PointF at = OrientedLocation(MarkerPosition);
        if (!isPlaced)
        {
            graphics.DrawRectangle(pen, at.X - IndicatorSpacing / 2 + 1, at.Y - IndicatorSpacing / 2 + 1, IndicatorSpacing - 2, IndicatorSpacing - 2);
            return;
        }
        if (!IsVisible())
        {
            return;
        }
        bool time = this is TimeMarker;
        PointF end = time ? new PointF(at.X, plot.Bottom) : new PointF(plot.Right, at.Y);
        if (!time)
        {
            at.X = plot.Left;
        }
        graphics.DrawLine(pen, at, end);
        using (Brush brush = new SolidBrush(pen.Color))
        {
            graphics.DrawString(FormatBestPrecision(), font, brush, at);
        }
    }

    #region IDraggable

    public void StartDrag(Point point)
    {
        dragStart = isPlaced ? GetDragStartPoint() : (PointF)IndicatorPosition();
        dragOffset = SizeF.Empty;
        if (clickHandler != null)
        {
            clickHandler(this);
        }
    }

    /// <summary>
    /// An indicator turns into a placed ruler once dragged far enough onto the plot.
    /// </summary>
    public void MoveBy(SizeF offset)
    {
        dragOffset += offset;
        if (!isPlaced)
        {
            if (!IsSwitchFromIndicatorToMarker(dragOffset))
            {
                return;
            }
            isPlaced = true;
        }
        currentValue = CalculateValue(dragStart + dragOffset);
        if (group != null)
        {
            group.SetReferenceMarker(this);
        }
        Changed();
    }

    public void EndDrag()
    {
        if (isPlaced)
        {
            currentValue = NormalisedVal(QuantiseValue(RealValue));
        }
        Changed();
    }

    public int GetDraggingCursor()
    {
        return GetDragCursor(Point.Round(dragStart + dragOffset));
    }

    public bool CanDrag
    {
        get { return true; }
    }

    public bool UsePointerTool
    {
        get { return true; }
    }

    #endregion

    #region IGraphicSelectable

    public void SelectAtPoint(PointF point, ISelectionAccumulator selectionAccumulator)
    {
        if (SelectableAtPoint(Point.Round(point)))
        {
            if (hoverHandler != null)
            {
                hoverHandler(this);
            }
            selectionAccumulator.Collect(this);
        }
    }

    /// <summary>
    /// A placed ruler is hit within a few pixels along its axis, an indicator within its box.
    /// </summary>
    public bool SelectableAtPoint(Point point)
    {
        if (!isPlaced)
        {
            Point indicator = IndicatorPosition();
            return Math.Abs(point.X - indicator.X) <= IndicatorSpacing / 2 && Math.Abs(point.Y - indicator.Y) <= IndicatorSpacing;
        }
        return Math.Abs(PositionAtValue(CalculateValue(point)) - MarkerPosition) <= HitDistance;
    }

    public void SetClip(Clipper clipper)
    {
        clipper.ClearClip();
    }

    public ZOrder Zorder
    {
        get { return ZOrder.AfterWaveforms; }
    }

    public bool NeedsRecreate
    {
        get { return false; }
    }

    public bool NeedsComplete
    {
        get { return false; }
    }

    #endregion

    /// <summary>
    /// The title shown beside a ruler: the value it ends at, and whether its box may move.
    /// </summary>
    internal class MarkerTitle
    {
        private double endValue = double.NaN;
        private bool locked;

        public double EndValue
        {
            get { return endValue; }
        }

        public bool IsLocked
        {
            get { return locked; }
        }

        public void SetEndProperties(double value)
        {
            endValue = value;
            locked = true;
        }

        public void UnlockRectangle()
        {
            locked = false;
        }
    }

    /// <summary>
    /// Writes the difference of two rulers (second minus first) into a formatter.
    /// </summary>
    internal class MarkerTextBuilder : IPrecisionFormatter
    {
        private readonly AxisSample first;
        private AxisSample second;

        public MarkerTextBuilder(AxisSample first)
        {
            this.first = first;
        }

        public void Add(AxisSample marker)
        {
            second = marker;
        }

        public void Add(IMarkerFormatter formatter)
        {
            if (second != null && first.IsVisible() && second.IsVisible())
            {
                formatter.Format(this);
            }
            else
            {
                formatter.SetInactive();
            }
        }

        public string FormatBestPrecision()
        {
            return second.FormatUsing(second.Host.Formatter, second.RealValue - first.RealValue);
        }
    }
}
