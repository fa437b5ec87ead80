/*
 * Turns mouse input on a skinned bar into a clamped value and ScrollChanged events. Every move
 * goes through SetPosition. It clamps the offset lastThumbPos, has the subclass relay out the
 * thumb, and raises the event only when the whole Value changed. A left press on a part outside
 * the thumb steps once and starts positionTimer, which repeats that step until release. A press on
 * the thumb only records where a drag starts for SetValue. OnResize calls CalculateBounds before
 * CalculateThumb.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A skinned scroll bar: two arrow buttons, the shaft and a thumb. Subclasses lay out the parts
/// along their own axis; clicks step the value, holding repeats, and dragging the thumb moves it.
/// </summary>
public abstract class ScrollBarBase : Control
{
    protected Image s_buttonImage, s_thumbButtonImage, shaftImage, upArrow, downArrow, thumbButton_glyph;
    protected Rectangle baseBounds, thumbTopBounds, baseBoundsDown, thumbBounds, thumbBottomBounds;
    /// <summary>
    /// msPrevLoc is recorded as the pointer's axis coordinate when the thumb is pressed.
    /// </summary>
    protected int maxValue = 100, minValue, largeChange = 10, msPrevLoc;
    /// <summary>
    /// The value's offset from minValue.
    /// </summary>
    protected float lastThumbPos;
    protected bool thumbMouseDown;
    private int smallChange = 1;
    /// <summary>
    /// The offset at the thumb press, which every SetValue call adds to.
    /// </summary>
    private float dragStartPos;
    /// <summary>
    /// The step the timer repeats, set by the part that was pressed.
    /// </summary>
    private int repeatStep;
    private ScrollEventType repeatType;
    private readonly Timer positionTimer;

    public event ScrollEventHandler ScrollChanged;

    protected ScrollBarBase()
    {
        positionTimer = new Timer();
        // The first repeat waits 400 ms, and the tick then shortens the interval to 50 ms, so
        // later repeats come faster until the timer stops.
        positionTimer.Interval = 400;
        positionTimer.Tick += (s, e) => { positionTimer.Interval = 50; Step(repeatStep, repeatType); };
    }

    protected abstract void CalculateBounds();
    protected abstract void CalculateThumb();
    /// <summary>
    /// The pointer's coordinate along the bar's axis.
    /// </summary>
    protected virtual int GetAxisPosition(Point location) => location.Y;

    public int Maximum
    {
        get { return maxValue; }
        // Keeps the minimum at or below the new maximum and re-clamps the offset. With Minimum 0
        // and offset 80, setting Maximum to 50 moves the offset to 50 and raises EndScroll from 80
        // to 50.
        set { maxValue = value; if (minValue > maxValue) minValue = maxValue; SetPosition(lastThumbPos, ScrollEventType.EndScroll); }
    }

    public int Minimum
    {
        get { return minValue; }
        // The offset stays while the minimum moves, so Value shifts with it: offset 5 and Minimum
        // 0 → 10 turns Value 5 into 15. No event is raised, since SetPosition reads the old Value
        // after the change.
        set { minValue = value; if (maxValue < minValue) maxValue = minValue; SetPosition(lastThumbPos, ScrollEventType.EndScroll); }
    }

    public int SmallChange
    {
        get { return smallChange; }
        set { smallChange = value; }
    }

    public int LargeChange
    {
        get { return largeChange; }
        // Only the thumb is recalculated; the value range and the offset stay unchanged.
        set { largeChange = value; CalculateThumb(); }
    }

    public int Value
    {
        // The offset's fraction is dropped: offset 12.7 with Minimum 5 reads as 17.
        get { return minValue + (int)lastThumbPos; }
        // Values outside Minimum..Maximum land on the nearest end.
        set { SetPosition(value - minValue, ScrollEventType.ThumbPosition); }
    }

    /// <summary>
    /// Moves the thumb by an offset in value units from where the drag started.
    /// </summary>
    protected void SetValue(float offset)
    {
        SetPosition(dragStartPos + offset, ScrollEventType.ThumbTrack);
    }

    private void SetPosition(float position, ScrollEventType type)
    {
        int oldValue = Value;
        // Clamps to 0..maxValue − minValue before the thumb is laid out.
        lastThumbPos = Math.Max(0, Math.Min(maxValue - minValue, position));
        CalculateThumb();
        // Whole Values are compared, so a drag smaller than one unit updates the thumb but raises
        // no event.
        if (Value != oldValue && ScrollChanged != null)
            ScrollChanged(this, new ScrollEventArgs(type, oldValue, Value));
    }

    private void Step(int change, ScrollEventType type)
    {
        // A step past either end stops at that end.
        SetPosition(lastThumbPos + change, type);
    }

    protected void Redraw(bool now)
    {
        if (now)
            Refresh();
        else
            Invalidate();
    }

    /// <summary>
    /// A held button waits the full delay again after the pointer moves.
    /// </summary>
    protected void ResetPositionTimer()
    {
        // Does nothing unless a button is being held, so a pointer move alone never starts
        // repeating.
        if (!positionTimer.Enabled)
            return;
        positionTimer.Stop();
        positionTimer.Interval = 400;
        positionTimer.Start();
    }

    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
        CalculateBounds();
        CalculateThumb();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        if (e.Button != MouseButtons.Left)
            return;
        // The thumb is tested first, so pressing it never also steps the value.
        if (thumbBounds.Contains(e.Location))
        {
            thumbMouseDown = true;
            msPrevLoc = GetAxisPosition(e.Location);
            dragStartPos = lastThumbPos;
            return;
        }
        // baseBounds and baseBoundsDown step by SmallChange, and thumbTopBounds and
        // thumbBottomBounds step by LargeChange. A press anywhere else does nothing.
        if (baseBounds.Contains(e.Location))
        { repeatStep = -smallChange; repeatType = ScrollEventType.SmallDecrement; }
        else if (baseBoundsDown.Contains(e.Location))
        { repeatStep = smallChange; repeatType = ScrollEventType.SmallIncrement; }
        else if (thumbTopBounds.Contains(e.Location))
        { repeatStep = -largeChange; repeatType = ScrollEventType.LargeDecrement; }
        else if (thumbBottomBounds.Contains(e.Location))
        { repeatStep = largeChange; repeatType = ScrollEventType.LargeIncrement; }
        else
            return;
        // The first step happens on the press itself; the timer only adds repeats.
        Step(repeatStep, repeatType);
        positionTimer.Interval = 400;
        positionTimer.Start();
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        // Ends a drag or a repeat, whichever was running.
        thumbMouseDown = false;
        positionTimer.Stop();
        base.OnMouseUp(e);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        Graphics g = e.Graphics;
        BackgroundPainter.SetBackColor(g, Theme.Background, Size);
        if (shaftImage != null)
            g.DrawImage(shaftImage, ClientRectangle);
        DrawPart(g, s_buttonImage, upArrow, baseBounds);
        DrawPart(g, s_buttonImage, downArrow, baseBoundsDown);
        if (!thumbBounds.IsEmpty && thumbBounds.Height > 0 && thumbBounds.Width > 0)
            DrawPart(g, s_thumbButtonImage, thumbButton_glyph, thumbBounds);
        base.OnPaint(e);
    }

    private static void DrawPart(Graphics g, Image face, Image glyph, Rectangle bounds)
    {
        if (bounds.Width <= 0 || bounds.Height <= 0)
            return;
        if (face != null)
            g.DrawImage(face, bounds);
        if (glyph != null)
            g.DrawImage(glyph, bounds.X + (bounds.Width - glyph.Width) / 2, bounds.Y + (bounds.Height - glyph.Height) / 2, glyph.Width, glyph.Height);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
            positionTimer.Dispose();
        base.Dispose(disposing);
    }
}
