using System.ComponentModel;

/// <summary>
/// The axis transform.
/// </summary>
internal partial class AxisTransform : INotifyPropertyChanged
{
    /// <summary>
    /// The zoom.
    /// </summary>
    private double zoom = 1;

    /// <summary>
    /// The axis offset.
    /// </summary>
    private double axisOffset;

    /// <summary>
    /// The axis length.
    /// </summary>
    private double axisLength;

    /// <summary>
    /// The parent length.
    /// </summary>
    private double parentLength;

    /// <summary>
    /// The shift of every value of the span: a series axis (negative span) spans half its span
    /// either side of it, the time axis from it.
    /// </summary>
    private double shift;

    /// <summary>
    /// The gradient of the mapping.
    /// </summary>
    private double gradient;

    /// <summary>
    /// The constant of the mapping.
    /// </summary>
    private double constant;

    /// <summary>
    /// The screen bounds.
    /// </summary>
    private IIndexBuffer<double> screenBounds;

    /// <summary>
    /// The zero point.
    /// </summary>
    private double zeroPoint = 0.1;

    /// <summary>
    /// The last zoom.
    /// </summary>
    private double lastZoom = 1.0;

    /// <summary>
    /// Event that occurs if property changes.
    /// </summary>
    private PropertyChangedEventHandler propertyChanged;

    /// <summary>
    /// Initialises a new instance of the <see cref="AxisTransform"/> class.
    /// </summary>
    public AxisTransform()
    {
        // The mapper is built at construction so ToPixels works before any property is set.
        this.BuildMapper();
    }

    /// <summary>
    /// Occurs when a property value changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged
    {
        add
        {
            this.propertyChanged += value;
        }

        remove
        {
            this.propertyChanged -= value;
        }
    }

    /// <summary>
    /// Copies this instance's data to the supplied transform.
    /// </summary>
    /// <param name="axisTransform">
    /// The transform.
    /// </param>
    public void CopyTo(AxisTransform axisTransform)
    {
        axisTransform.zoom = this.zoom;
        axisTransform.axisOffset = this.axisOffset;
        axisTransform.parentLength = this.parentLength;
        axisTransform.axisLength = this.axisLength;
        axisTransform.zeroPoint = this.zeroPoint;
        // The copy skips screenBounds and lastZoom, and the target rebuilds its mapper and raises
        // its axis change.
        axisTransform.EmitPropertyChanged();
    }

    /// <summary>
    /// Saves the data to the supplied <see cref="AxisState"/>
    /// </summary>
    /// <param name="transformUpdate">
    /// The axis state.
    /// </param>
    internal void SaveState(AxisState transformUpdate)
    {
        transformUpdate.Zoom = this.zoom;
        transformUpdate.Offset = this.axisOffset;
        transformUpdate.Span = this.parentLength;
        transformUpdate.ZeroPoint = this.zeroPoint;
    }

    /// <summary>
    /// Restores the data from the supplied state.
    /// </summary>
    /// <param name="transformUpdate">
    /// The axis state.
    /// </param>
    internal void RestoreState(AxisState transformUpdate)
    {
        // Changes are detected before the fields are overwritten; an offset or span change alone
        // rebuilds the mapper but raises no zoom or scale event.
        bool zoomUpdated = this.zoom != transformUpdate.Zoom || this.zeroPoint != transformUpdate.ZeroPoint;

        this.zoom = transformUpdate.Zoom;
        this.axisOffset = transformUpdate.Offset;
        this.parentLength = transformUpdate.Span;
        this.zeroPoint = transformUpdate.ZeroPoint;

        this.BuildMapper();

        if (zoomUpdated)
        {
            this.NotifyPropertyChanged("Zoom");
            this.RaiseScaleChanged();
        }
    }

    /// <summary>
    /// Converts a value to pixels.
    /// </summary>
    /// <param name="value">
    /// The value.
    /// </param>
    /// <returns>
    /// The pixel position.
    /// </returns>
    public double ToPixels(double value)
    {
        return value * this.gradient + this.constant;
    }

    /// <summary>
    /// Transforms the specified new point.
    /// </summary>
    /// <param name="newPoint">
    /// The new point.
    /// </param>
    /// <returns>
    /// The <see cref="double"/>.
    /// </returns>
    public double ToValue(double newPoint)
    {
        double pixel = newPoint;
        // Inverts the mapping: pixels are divided by pixels per unit and by the zoom, then the
        // offset is removed and the value recentred on half the span and its shift.
        double point = pixel / this.GetAxisLengthInPixels();
        double oldSpaceLocation = point / this.zoom;
        double realLocation = oldSpaceLocation - this.axisOffset * this.parentLength;
        double newSpaceOffset = realLocation + (this.parentLength / 2) + this.shift;
        return newSpaceOffset;
    }

    /// <summary>
    /// Gets or sets the zoom.
    /// </summary>
    /// <value>The zoom.</value>
    public double Zoom
    {
        get
        {
            return this.zoom;
        }

        set
        {
            if (this.zoom != value)
            {
                this.lastZoom = this.zoom;
                this.zoom = value;

                this.NotifyPropertyChanged("Zoom");
                this.OnTransformChanged();
                this.EmitPropertyChanged();
                this.RaiseScaleChanged();
            }
        }
    }

    /// <summary>
    /// Gets or sets the offset.
    /// </summary>
    /// <value>The offset.</value>
    public double Offset
    {
        get
        {
            // Stored as a fraction, exposed as a percentage. Example: setting 25 stores 0.25.
            return this.axisOffset * 100;
        }

        set
        {
            double axisOffsetAsPercent = value / 100;
            if (this.axisOffset != axisOffsetAsPercent)
            {
                this.axisOffset = axisOffsetAsPercent;

                this.OnTransformChanged();
                this.EmitPropertyChanged();
                this.RaiseScaleChanged();
            }
        }
    }

    /// <summary>
    /// Gets the parent length.
    /// </summary>
    public double Span
    {
        get
        {
            return this.parentLength;
        }
    }

    /// <summary>
    /// The set parent length.
    /// </summary>
    /// <param name="newParentLength">
    /// The new parent length.
    /// </param>
    /// <param name="newShift">
    /// The shift of every value of the span.
    /// </param>
    public void SetSpan(double newParentLength, double newShift = 0)
    {
        if (this.parentLength != newParentLength || this.shift != newShift)
        {
            this.parentLength = newParentLength;
            this.shift = newShift;

            this.EmitPropertyChanged();
        }
    }

    /// <summary>
    /// Gets the axis length.
    /// </summary>
    public double Extent
    {
        get
        {
            return this.axisLength;
        }
    }

    /// <summary>
    /// The set axis length.
    /// </summary>
    /// <param name="newAxisLength">
    /// The new axis length.
    /// </param>
    public void SetExtent(double newAxisLength)
    {
        if (this.axisLength != newAxisLength)
        {
            this.axisLength = newAxisLength;

            this.EmitPropertyChanged();
        }
    }

    private void BuildMapper()
    {
        this.mapper = this.CreateMapper(
            (this.axisOffset * this.parentLength) - (this.parentLength / 2) - this.shift, 
            this.GetAxisLengthInPixels() * this.zoom);

        this.gradient = this.mapper.GetGradient();
        this.constant = this.mapper.GetConstant();
    }

    private double GetAxisLengthInPixels()
    {
        // Pixels per unit of span; a zero span falls back to 1 to avoid dividing by zero.
        if (this.parentLength != 0)
        {
            return this.axisLength / this.parentLength;
        }

        return 1.0;
    }

    /// <summary>
    /// Gets the anchor point.
    /// </summary>
    public double AnchorPoint
    {
        get
        {
            // At zoom 1 with a zero point of 0.1, the anchor is 0.5 + 0.4 = 0.9; higher zoom pulls
            // it toward 0.5.
            return 0.5 + ((0.5 - this.zeroPoint) / this.zoom);
        }
    }

    /// <summary>
    /// Gets the screen bounds.
    /// </summary>
    /// <returns>The screen bounds</returns>
    public IIndexBuffer<double> GetScreenBounds()
    {
        return this.screenBounds;
    }

    /// <summary>
    /// Emits the property changed.
    /// </summary>
    private void EmitPropertyChanged()
    {
        // The mapper is rebuilt before listeners run, so they see the new gradient and constant.
        this.BuildMapper();

        if (this.axisChanged != null)
        {
            this.axisChanged();
        }
    }

    private void NotifyPropertyChanged(string name)
    {
        if (this.propertyChanged != null)
        {
            this.propertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }

    private void RaiseScaleChanged()
    {
        if (this.scaleChanged != null)
        {
            this.scaleChanged();
        }
    }
}
