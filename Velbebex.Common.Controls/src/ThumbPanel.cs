using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

/// <summary>
/// Draws a thumbnail with a gray tracker rectangle marking the zoomed view. Dragging the tracker
/// pans, and dragging an edge zooms. ScaleX/ScaleY are zoom factors (1 = whole graph). OffsetX runs
/// from +percX/2 (tracker at the left) to -percX/2 (at the right), with 0 centered. Example: width
/// 200, ScaleX 2 gives percX 50 and a tracker 100 wide; offset 0 puts it at x=50, offset 25 at x=0.
/// </summary>
public class ThumbPanel : UserControl
{
    public Bitmap Thumbnail;

    private RectangleF _graphBounds;

    private float _zoomx;

    private float _zoomy;

    private float _offsetx;

    private float _offsety;

    private RectangleF _thumbTracker;

    /// <summary>
    /// Raised after every drag or resize step, so listeners can re-read the Scale and Offset
    /// properties.
    /// </summary>
    private ChangeHandler OffsetChanged;

    /// <summary>
    /// the point that the mouse went down at
    /// </summary>
    private Point _point_down;

    /// <summary>
    /// the boundse of the tracking zone at the time of the mouse down
    /// </summary>
    private RectangleF _rectangle_down;

    /// <summary>
    /// mouse is near the left edge of the tracker
    /// </summary>
    private bool _locationLeft;

    /// <summary>
    /// mouse is near the right edge of the tracker
    /// </summary>
    private bool _locationRight;

    /// <summary>
    /// mouse is near the top edge of the tracker
    /// </summary>
    private bool _locationTop;

    /// <summary>
    /// mouse is near the bottom edge of the tracker
    /// </summary>
    private bool _locationBottom;

    /// <summary>
    /// resizing the boxy - drag on the boundaries
    /// </summary>
    private bool _resizing;

    /// <summary>
    /// in motion
    /// </summary>
    private bool _drag_move;

    private IContainer components;

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddViewChangedHandler(ChangeHandler handler)
    {
        OffsetChanged += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveViewChangedHandler(ChangeHandler handler)
    {
        OffsetChanged -= handler;
    }

    //from the constructor
    public ThumbPanel()
    {
        SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        SetStyle(ControlStyles.UserPaint, true);
        SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        SetStyle(ControlStyles.Selectable, true);

        InitializeComponent();
    }

    public float ScaleX
    {
        get
        {
            return _zoomx;
        }
        set
        {
            _zoomx = value;
        }
    }

    public float ScaleY
    {
        get
        {
            return _zoomy;
        }
        set
        {
            _zoomy = value;
        }
    }


    public float OffsetX
    {
        get
        {
            return _offsetx;
        }
        set
        {
            _offsetx = value;
        }
    }

    public float OffsetY
    {
        get
        {
            return _offsety;
        }
        set
        {
            _offsety = value;
        }
    }

    /// <summary>  
    /// Paint the thumbnail 
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        // Nothing is painted while both scales are 1. The tracker is drawn on a clone so the
        // stored Thumbnail stays unmarked.
        if ((_zoomx != 1.0 || _zoomy != 1.0) && Thumbnail != null)
        {
            Image img = (Image)Thumbnail.Clone();
            Graphics g = Graphics.FromImage(img);

            // Tracker coordinates are in thumbnail image pixels. The image is stretched to the
            // panel only at the final DrawImage.
            RectangleF location = GetTrackerBounds();
            g.DrawRectangle(Pens.Gray, location.Left, location.Top, location.Width, location.Height);

            //extending the view rect for the zoomed in segments
            if (location.Width < 13)
            {
                // Trackers narrower than 13 px get whiskers out to a total span of 13 so they stay
                // visible. Example: width 5 gives an extension of 4 on each side.
                float extension = (13f - location.Width) / 2f;
                float middleHeight = location.Top + location.Height / 2;

                float extrectleft = location.Left - extension;

                g.DrawLine(Pens.Gray, extrectleft, middleHeight, location.Left, middleHeight);
                g.DrawLine(Pens.Gray, extrectleft, middleHeight - 3, extrectleft, middleHeight + 2);
                if (extension > 2)
                    g.DrawLine(Pens.Gray, extrectleft + 2, middleHeight - 2, extrectleft + 2, middleHeight + 1);

                float extrectright = location.Left + location.Width + extension;

                g.DrawLine(Pens.Gray, location.Right, middleHeight, extrectright, middleHeight);
                g.DrawLine(Pens.Gray, extrectright, middleHeight - 3, extrectright, middleHeight + 2);
                if (extension > 2)
                    g.DrawLine(Pens.Gray, extrectright - 2, middleHeight - 2, extrectright - 2, middleHeight + 1);
            }

            if (location.Height < 13)
            {
                // Same whisker rule vertically. Height 7 gives an extension of 3 above and below.
                float extension = (13f - location.Height) / 2f;
                float middleWidth = location.Left + location.Width / 2;

                float extrecttop = location.Top - extension;

                g.DrawLine(Pens.Gray, middleWidth, extrecttop, middleWidth, location.Top);
                g.DrawLine(Pens.Gray, middleWidth - 2, extrecttop, middleWidth + 2, extrecttop);
                if (extension > 2)
                    g.DrawLine(Pens.Gray, middleWidth - 1, extrecttop + 2, middleWidth + 1, extrecttop + 2);

                float extrectbottom = location.Top + location.Height + extension;

                g.DrawLine(Pens.Gray, middleWidth, location.Bottom, middleWidth, extrectbottom);
                g.DrawLine(Pens.Gray, middleWidth - 2, extrectbottom, middleWidth + 2, extrectbottom);
                if (extension > 2)
                    g.DrawLine(Pens.Gray, middleWidth - 1, extrectbottom - 2, middleWidth + 1, extrectbottom - 2);
            }

            e.Graphics.DrawImage(img, 0, 0, this.Width, this.Height);
            g.Dispose();
            img.Dispose();
        }
    }

    /// <summary>
    /// sets the bounds of the graph within the thumbnail image and repaints
    /// </summary>
    public void SetImageBounds(RectangleF bounds)
    {
        _graphBounds = bounds;

        this.Refresh();
    }

    /// <summary>
    /// the bounds of the graph are currently being shown - the bit that will remain unchanged
    /// when the image is scaled to the size of the panel size
    /// </summary>
    /// <returns>the bounds of the graph</returns>
    private RectangleF GetTrackerBounds()
    {
        float width = (float)_graphBounds.Width;
        float height = (float)_graphBounds.Height;

        // percX is 0 at scale 1. The guard below then keeps the tracker at the left edge instead
        // of dividing by zero.
        float percX = 100.0f - 100.0f / ScaleX;
        float percY = 100.0f - 100.0f / this.ScaleY;

        float thumbWidth = width / ScaleX;
        float thumbHeight = height / ScaleY;

        float boundx = (percX == 0) ? 0 : (.5f - OffsetX / percX) * (width - thumbWidth);
        float boundy = (percY == 0) ? 0 : (.5f - OffsetY / percY) * (height - thumbHeight);

        // Also caches the computed rectangle in _thumbTracker.
        return _thumbTracker = new RectangleF(_graphBounds.Left + boundx,
                        _graphBounds.Top + boundy,
                        thumbWidth,
                        thumbHeight);


    }



    /// <summary>
    /// mouse leaves bounds of the thumb panel
    /// </summary>
    protected override void OnMouseLeave(EventArgs e)
    {
        this.Cursor = Cursors.Default;

        base.OnMouseLeave(e);
    }

    /// <summary>
    /// mouse down on the control - possible drag opportuinity
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
        if ((e.Button & MouseButtons.Left) != 0)
        {
            // The cursor chosen by MouseMoveCursorCheck decides the mode. SizeAll means inside the
            // tracker body (move); any other non-default cursor means an edge (resize).
            if (this.Cursor == Cursors.SizeAll)
            {
                _drag_move = true;
                // Screen coordinates are stored so deltas stay correct while the mouse is captured
                // outside the panel.
                _point_down = Cursor.Position;
                _rectangle_down = GetTrackerBounds();
                // Capture keeps move events arriving after the mouse leaves the panel.
                this.Capture = true;
            }
            else if (this.Cursor != Cursors.Default)  //resizing
            {
                _resizing = true;
                _point_down = Cursor.Position;
                _rectangle_down = GetTrackerBounds();
                this.Capture = true;
            }
        }

        base.OnMouseDown(e);
    }


    /// <summary>
    /// the meat - get the mouse on movement
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
        // While dragging, the edge flags from the last hover check stay frozen. They are only
        // refreshed when no drag is in progress.
        if (_drag_move)
            DoMoveLocation();
        else if (_resizing)
            DoSizingLocation();
        else
            MouseMoveCursorCheck(e);

        base.OnMouseMove(e);
    }

    /// <summary>
    /// mouse up on the control - check if a drag was being done.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
        // Any button release ends both modes.
        _drag_move = false;
        _resizing = false;
        this.Capture = false;

        base.OnMouseUp(e);
    }

    /// <summary>
    /// do the motion requested
    /// </summary>
    private void DoSizingLocation()
    {
        Point currentPoint = Cursor.Position;

        float deltax = (float)(currentPoint.X - _point_down.X);
        float deltay = (float)(currentPoint.Y - _point_down.Y);

        float newwidpoint = _rectangle_down.Width;
        float newhigpoint = _rectangle_down.Height;

        float locationleft = _rectangle_down.Left;
        float locationtop = _rectangle_down.Top;

        if (_locationLeft)
        {
            // A left edge may not go past the graph's left, nor past right-1, so at least 1 px of
            // width remains.
            if ((deltax + _rectangle_down.Left) < _graphBounds.Left)
                deltax = _graphBounds.Left - _rectangle_down.Left - 1;
            else if ((deltax + _rectangle_down.Left) > (_rectangle_down.Right - 1))
                deltax = _rectangle_down.Right - 1 - _rectangle_down.Left;

            // Truncated to whole pixels.
            newwidpoint = (int)(_rectangle_down.Width - deltax);
            locationleft = (int)(_rectangle_down.Left + deltax);
        }
        else if (_locationRight)
        {
            // A right edge stays at least 1 px right of the left edge and within the graph's
            // right.
            if ((deltax + _rectangle_down.Right) < (_rectangle_down.Left + 1))
                deltax = _rectangle_down.Left + 1 - _rectangle_down.Right;
            else if ((deltax + _rectangle_down.Right) > _graphBounds.Right)
                deltax = _graphBounds.Right - _rectangle_down.Right;

            newwidpoint = (int)(_rectangle_down.Width + deltax);
        }

        if (_locationTop)
        {
            if ((deltay + _rectangle_down.Top) < _graphBounds.Top)
                deltay = _graphBounds.Top - _rectangle_down.Top - 1;
            else if ((deltay + _rectangle_down.Top) > (_rectangle_down.Bottom - 1))
                deltay = _rectangle_down.Bottom - 1 - _rectangle_down.Top;

            newhigpoint = (int)(_rectangle_down.Height - deltay);
            locationtop = (int)(_rectangle_down.Top + deltay);
        }
        else if (_locationBottom)
        {
            if ((deltay + _rectangle_down.Bottom) < (_rectangle_down.Top + 1))
                deltay = _rectangle_down.Top + 1 - _rectangle_down.Bottom;
            else if ((deltay + _rectangle_down.Bottom) > _graphBounds.Bottom)
                deltay = _graphBounds.Bottom - _rectangle_down.Bottom;

            newhigpoint = (int)(_rectangle_down.Height + deltay);
        }

        // Enforces a minimum size of 1 px. A left-edge drag shifts the position by the same
        // amount.
        if (newwidpoint < 1)
        {
            deltax = 1 - newwidpoint;
            newwidpoint += deltax;

            if (_locationLeft)
                locationleft -= deltax;
        }

        if (newhigpoint < 1)
        {
            deltay = 1 - newhigpoint;
            newhigpoint += deltay;

            if (_locationRight)
                locationtop -= 1 - newhigpoint;
        }


        // When the top is dragged, the bottom edge is held at its mouse-down position.
        if (_locationTop && ((locationtop + newhigpoint) > _rectangle_down.Bottom))
            locationtop = (int)(_rectangle_down.Bottom - newhigpoint);

        // The zoom comes from the new tracker size. Example: graph width 200 and tracker width 50
        // give ScaleX 4.
        ScaleX = _graphBounds.Width / newwidpoint;
        ScaleY = _graphBounds.Height / newhigpoint;

        float width = (float)_graphBounds.Width;
        float height = (float)_graphBounds.Height;

        float percX = 100.0f - 100.0f / ScaleX;
        float percY = 100.0f - 100.0f / ScaleY;

        float thumbWidth = width / ScaleX;
        float thumbHeight = height / ScaleY;

        // When the tracker spans the full width, the offset formula would divide by zero, so a
        // fixed value is used.
        if ((width - thumbWidth) == 0)
            OffsetX = 1;
        else
            OffsetX = percX * (.5f - ((locationleft - _graphBounds.Left) / (width - thumbWidth)));

        if ((height - thumbHeight) == 0)
            OffsetY = 1;
        else
            OffsetY = percY * (.5f - ((locationtop - _graphBounds.Top) / (height - thumbHeight)));
        
        if (OffsetChanged != null)
            OffsetChanged();
    }

    private void DoMoveLocation()
    {
        Point currentPoint = Cursor.Position;
        Size delta = new Size(currentPoint.X - _point_down.X, currentPoint.Y - _point_down.Y);

        // Clamps the new left edge so the tracker stays between the graph's left and right. The top
        // is clamped so the tracker stays between the graph's top and bottom.
        float nleft = Math.Max((float)_graphBounds.Left, Math.Min((float)(_rectangle_down.X + delta.Width), (float)(_graphBounds.Right - _rectangle_down.Width)));
        float ntop = Math.Max((float)_graphBounds.Top, Math.Min((float)(_rectangle_down.Y + delta.Height), (float)(_graphBounds.Bottom - _rectangle_down.Height)));

        float width = (float)_graphBounds.Width;
        float height = (float)_graphBounds.Height;

        float percX = 100.0f - 100.0f / ScaleX;
        float percY = 100.0f - 100.0f / this.ScaleY;

        float thumbWidth = width / ScaleX;
        float thumbHeight = height / ScaleY;

        // An axis at scale 1 keeps its offset, because there is nothing to pan.
        if (percX != 0)
            OffsetX = percX * (.5f - ((nleft - _graphBounds.Left) / (width - thumbWidth)));

        if (percY != 0)
            OffsetY = percY * (.5f - ((ntop - _graphBounds.Top) / (height - thumbHeight)));

        if (OffsetChanged != null)
            OffsetChanged();
    }


    /// <summary>
    /// Checks if the mouse was on or near the edge of the bounds.
    /// This will give us hover visual cues and initiate any stretching/drag
    /// of the thumb bounds.
    /// </summary>
    /// <param name="point">current location of the mouse cursor</param>
    private void MouseMoveCursorCheck(MouseEventArgs point)
    {
        RectangleF trackerBounds = GetTrackerBounds();

        // Map the tracker from thumbnail image pixels to panel pixels, matching the stretched paint.
        if (Thumbnail != null)
            trackerBounds = new RectangleF(trackerBounds.X * Width / Thumbnail.Width, trackerBounds.Y * Height / Thumbnail.Height,
                trackerBounds.Width * Width / Thumbnail.Width, trackerBounds.Height * Height / Thumbnail.Height);

        // The hit area is widened, centered, to at least 15 px, so tiny trackers can still be
        // grabbed.
        if (trackerBounds.Width < 15)
        {
            float diff = (15f - trackerBounds.Width) / 2f;

            trackerBounds.X -= diff;
            trackerBounds.Width += 15f - trackerBounds.Width;
        }

        if (trackerBounds.Height < 15)
        {
            float diff = (15f - trackerBounds.Height) / 2f;

            trackerBounds.Y -= diff;
            trackerBounds.Height += 15f - trackerBounds.Height;
        }

        // The point must be within 5 px of an edge. Two flags can be set at once, which selects
        // the diagonal cursors.
        _locationLeft = (Math.Abs(point.X - trackerBounds.Left) < 5);
        _locationRight = (Math.Abs(point.X - trackerBounds.Right) < 5);
        _locationTop = (Math.Abs(point.Y - trackerBounds.Top) < 5);
        _locationBottom = (Math.Abs(point.Y - trackerBounds.Bottom) < 5);

        bool locXChange = _locationLeft || _locationRight;
        bool locYChange = _locationTop || _locationBottom;

        // Edge cursors are only offered inside the widened box. Points just outside it reset the
        // cursor, which disables dragging.
        if (trackerBounds.Contains(point.Location))
        {
            if ((_locationLeft && _locationTop) || (_locationRight && _locationBottom))
                this.Cursor = Cursors.SizeNWSE;
            else if ((_locationRight && _locationTop) || (_locationLeft && _locationBottom))
                this.Cursor = Cursors.SizeNESW;
            else if (locXChange)
                this.Cursor = Cursors.SizeWE;
            else if (locYChange)
                this.Cursor = Cursors.SizeNS;
            else
                this.Cursor = Cursors.SizeAll;
        }
        else
            this.Cursor = Cursors.Default;
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.SuspendLayout();
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        this.Name = "ThumbPanel";
        this.ResumeLayout(false);
    }
}
