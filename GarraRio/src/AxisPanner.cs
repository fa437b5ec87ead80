using System;

/// <summary>
/// Pans an axis.
/// </summary>
internal partial class AxisPanner
{
    /// <summary>
    /// The transform.
    /// </summary>
    private readonly AxisTransform transform;

    /// <summary>
    /// The axis length.
    /// </summary>
    private readonly double axisLength;

    /// <summary>
    /// The redraw.
    /// </summary>
    private readonly UpdateScope redraw;

    private readonly GraphTransform graphTransform;

    /// <summary>
    /// The added.
    /// </summary>
    private double added;

    /// <summary>
    /// The ori offset.
    /// </summary>
    private double oriOffset;

    /// <summary>
    /// Initialises a new instance of the <see cref="AxisPanner"/> class.
    /// </summary>
    /// <param name="axisTransform">
    /// The axis transform.
    /// </param>
    /// <param name="axisLength">
    /// The axis Length.
    /// </param>
    /// <param name="graphRedraw">
    /// The graph redraw.
    /// </param>
    /// <param name="graphTransform">
    /// The graph transform.
    /// </param>
    public AxisPanner(AxisTransform axisTransform, double axisLength, UpdateScope graphRedraw, GraphTransform graphTransform)
    {
        this.transform = axisTransform;
        this.axisLength = axisLength;
        this.redraw = graphRedraw;
        this.graphTransform = graphTransform;

        this.oriOffset = this.transform.Offset;
    }

    /// <summary>
    /// Drags the axis by the given amount.
    /// </summary>
    /// <param name="lambda">
    /// The lambda.
    /// </param>
    public void DragBy(double lambda)
    {
        // The separation is the rocker bar width as a percentage, scaled by the dot offset and the
        // aspect ratio.
        double sep = this.graphTransform.Offset() / 100 * this.graphTransform.PixelSize() * this.graphTransform.Zoom();

        double offsetFrequency = this.ValueToPercent(lambda) + sep;

        // One tenth of the axis length is the snap grid. Example: a 500 pixel axis snaps every 50
        // pixels.
        double pixelsPerDivision = Math.Abs(this.GetAxisLengthInPixels() / 10);
        double newPoint = Math.Round(offsetFrequency / pixelsPerDivision) * pixelsPerDivision;

        // Within 2 pixels of a grid line, the drag is moved onto that line, removing the
        // separation and the original offset again.
        if (Math.Abs(offsetFrequency - newPoint) <= 2.0)
        {
            lambda = newPoint - sep - this.GetZoom() * this.oriOffset * this.GetAxisLengthInPixels() / 100;
        }

        double offsetFrequencyAsPercentage = this.ConvertPixelToReference(lambda);

        // The offset is only provisional until CommitOffset; a later DragBy recomputes it from the
        // original offset, not from this value.
        this.SetPreliminaryOffset(offsetFrequencyAsPercentage);
        this.TriggerGraphRedraw();
    }

    /// <summary>
    /// Finishes the touch sequence.
    /// </summary>
    public void CommitOffset()
    {
        this.CommitPreliminaryOffset();
        this.TriggerGraphRedraw();
    }

    /// <summary>
    /// Cancels the touch sequence variables.
    /// </summary>
    public void ResetOffset()
    {
        // Setting added to minus the original offset makes a later commit give 0, matching the
        // reset.
        this.added = -this.oriOffset;
        this.transform.Offset = 0;
        this.TriggerGraphRedraw();
    }

    /// <summary>
    /// Converts the value to a percentage position.
    /// </summary>
    /// <param name="point">
    /// The point.
    /// </param>
    /// <returns>
    /// The pixels.
    /// </returns>
    public double ValueToPercent(double point)
    {
        return this.GetZoom() * (this.oriOffset + (this.ConvertPixelToReference(point) / this.GetZoom())) * this.GetAxisLengthInPixels() / 100;
    }

    /// <summary>
    /// Triggers the graph redraw.
    /// </summary>
    private void TriggerGraphRedraw()
    {
        this.redraw.ForceRefresh();
    }

    /// <summary>
    /// Commits the preliminary offset.
    /// </summary>
    private void CommitPreliminaryOffset()
    {
        // oriOffset takes the committed offset, so later drags are measured from it.
        this.transform.Offset = this.oriOffset + this.added;
        this.oriOffset = this.transform.Offset;
        this.added = 0;
    }

    /// <summary>
    /// Sets the preliminary offset.
    /// </summary>
    /// <param name="offsetLambda">
    /// The offset lambda.
    /// </param>
    private void SetPreliminaryOffset(double offsetLambda)
    {
        this.added = offsetLambda / this.GetZoom();
        this.transform.Offset = this.oriOffset + this.added;
    }

    /// <summary>
    /// Gets the zoom.
    /// </summary>
    /// <returns>The value of the zoom adjusted according to the aspect ratio.</returns>
    private double GetZoom()
    {
        return this.transform.Zoom * this.graphTransform.Zoom();
    }

    /// <summary>
    /// Converts the pixel to reference.
    /// </summary>
    /// <param name="pixel">
    /// The pixel.
    /// </param>
    /// <returns>
    /// The pixel value.
    /// </returns>
    private double ConvertPixelToReference(double pixel)
    {
        // A zero axis length gives infinity or NaN, because nothing here guards against it.
        return pixel / this.GetAxisLengthInPixels() * 100;
    }

    /// <summary>
    /// Gets the length.
    /// </summary>
    /// <returns>
    /// The double value of the axis length.
    /// </returns>
    private double GetAxisLengthInPixels()
    {
        return this.axisLength;
    }

    /// <summary>
    /// Gets or sets the axis offset.
    /// </summary>
    public double Offset
    {
        get
        {
            return this.transform.Offset;
        }

        set
        {
            this.transform.Offset = value;
        }
    }

    /// <summary>
    /// Sets the screen bounds of the transform.
    /// </summary>
    /// <param name="newMapper">
    /// The new mapper.
    /// </param>
    public void SetTransform(IIndexBuffer<double> newMapper)
    {
        this.transform.SetScreenBounds(newMapper);
    }

    /// <summary>
    /// Gets the screen bounds of the transform.
    /// </summary>
    /// <returns>
    /// The screen bounds.
    /// </returns>
    public IIndexBuffer<double> GetTransform()
    {
        return this.transform.GetScreenBounds();
    }
}
