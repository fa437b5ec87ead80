using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Velbebex.Common;

/// <summary>
/// Progress bar painted from skin images, with a continuous fill or a moving marquee segment.
/// </summary>
[ToolboxBitmap(typeof(ChunkedProgressBar))]
public class ChunkedProgressBar : UserControl
{
    private int _min = 0;
    private int _max = 100;
    private int _value = 0;
    private int _step = 1;
    private ProgressBarStyle _style;
    private readonly Timer _tmrAnimate;
    /// <summary>
    /// The images are static, so every instance shares them and they are loaded only once.
    /// </summary>
    private static Image _border;
    private static Image _chunk;
    private float _delta = 0.2f;


    public ChunkedProgressBar()
    {
        // Lazy loading of images
        if (_border == null)
            _border = SkinnedControlPainter.LoadSkinnedImage("progressborder.png");
        if (_chunk == null)
            _chunk = SkinnedControlPainter.LoadSkinnedImage("progresschunk.png");

        SetStyle(ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);

        _tmrAnimate = new Timer();
        // A 37 ms tick gives roughly 27 frames a second while the marquee runs.
        _tmrAnimate.Interval = 37;
        _tmrAnimate.Tick += new EventHandler(_HandleTimer);

        _delta = 0.2f;
        Style = ProgressBarStyle.Continuous;
        _value = _min = 0;
        _max = 100;
        _step = 1;
    }


    #region public override void Dispose()
    /// <summary>
    /// Call this method on your timer button to deallocated resources in the control
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // The handler is detached on both paths; the timer itself is disposed only when disposing
        // is true.
        _tmrAnimate.Tick -= new EventHandler(_HandleTimer);
        if (disposing)
            _tmrAnimate.Dispose();
        base.Dispose(disposing);
    }

    #endregion

    public override Size MinimumSize
    {
        get
        {
            // The minimum size is fixed at 50 by 19, and attempts to set it are ignored.
            return new Size(50, 19);
        }
        set
        {
            // Do nothing
        }
    }

    /// <summary>
    /// Event handler for each clock tick.
    /// </summary>
    private void _HandleTimer(object sender, EventArgs e)
    {
        // Makes sure the progress bar on the left goes all the way to the right (sometimes it doesn't)
        if (_value + _step >= _max)
            _value += _step - _max;
        else
            _value += _step;
        Invalidate();
    }

    /// <summary>
    /// Turn off auto sizing
    /// </summary>
    [DefaultValue(false)]
    public override bool AutoSize
    {
        get { return false; }
        set { } //Do nothing
    }

    /// <summary>
    /// Do all the drawing on the screen in this method.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        // Draw the outside border of the control in the appropriate styles
        Rectangle borderSource = new Rectangle(Point.Empty, _border.Size);
        // The numbers are the border widths of the nine-slice image: 3, 3, 4 and 3 pixels.
        SkinnedControlPainter.DrawNineSliceImage(e.Graphics, DisplayRectangle, borderSource, _border, 3, 3, 4, 3);

        // Draw the chunks
        Rectangle chunkSource = new Rectangle(Point.Empty, _chunk.Size);
        Rectangle chunkDest = new Rectangle(3, 3, 0, Height - 5);
        if (_style == ProgressBarStyle.Marquee)
        {
            // Ratio uses Value over the span but does not subtract Minimum, so it is only a true
            // fraction when Minimum is 0. A span of 0 divides by zero.
            float ratio = (float)(_value) / (_max - _min);
            int fixedSize = (int)((Width-6) * ratio);
            // The segment trails its head by MarqueeSpeed times the inner width. With an inner
            // width of 94, a ratio of 0.1 and a speed of 0.2, fixedSize is 9 and shift is -9.
            int shift = ( int)(fixedSize - (Width-6) * _delta);
            if (shift < 0)
            {
                chunkDest.Width = fixedSize;
                SkinnedControlPainter.DrawNineSliceImage(e.Graphics, chunkDest, chunkSource, _chunk, 1, 1, 1, 1);
                // When shift is negative the segment wraps: part is drawn from the left edge and
                // the remainder at the right end.
                chunkDest.X = Width - 3 + shift;
                chunkDest.Width = -shift;
                SkinnedControlPainter.DrawNineSliceImage(e.Graphics, chunkDest, chunkSource, _chunk, 1, 1, 1, 1);
            }
            else
            {
                chunkDest.X = 3 + shift;
                chunkDest.Width = fixedSize - shift;
                SkinnedControlPainter.DrawNineSliceImage(e.Graphics, chunkDest, chunkSource, _chunk, 1, 1, 1, 1);
            }
        }
        else
        {
            float ratio = (float)(_value) / (_max - _min);
            // Width - 7 keeps a full bar inside the border; a width of 0 is skipped, since a
            // nine-slice cannot draw it.
            int width = (int)((Width - 7) * ratio);
            if (width > 0)
            {
                chunkDest.Width = width;
                SkinnedControlPainter.DrawNineSliceImage(e.Graphics, chunkDest, chunkSource, _chunk, 1, 1, 1, 1);
            }
        }

        // If the user has specified a string to display... display it.
        if (!String.IsNullOrEmpty(Text))
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
    }

    /// <summary>
    /// Move the PBar forward by one step.
    /// </summary>
    public void PerformStep()
    {
        Increment(_step);
    }

    /// <summary>
    /// Move the PBar forward by the number of steps passed in.
    /// </summary>
    public void Increment(int delta)
    {
        // Overshooting a step stops at Maximum.
        if (Value + delta <= _max)
            Value = Value + delta;
        else
            Value = _max;
    }


    /// <summary>
    /// Number of steps to make when performing a step.
    /// </summary>
    public int Step
    {
        get { return _step; }
        set { _step = value; }
    }


    /// <summary>
    /// Minimum value this progress bar will ever show
    /// </summary>
    public int Minimum
    {
        get { return _min; }
        set
        {
            _min = value;
            // Changing Minimum or Maximum only clamps Value; it neither repaints nor checks that
            // Minimum stays below Maximum.
            if (_value < _min)
                _value = _min;
        }
    }


    /// <summary>
    /// Maximum value this progress bar will ever show
    /// </summary>
    public int Maximum
    {
        get { return _max; }
        set
        {
            _max = value;
            if (_value > _max)
                _value = _max;
        }
    }


    /// <summary>
    /// Interval between ticks of the progress bar (Marquee bar only)
    /// </summary>
    public int TimerInterval
    {
        get { return _tmrAnimate.Interval; }
        set { _tmrAnimate.Interval = value; }
    }


    /// <summary>
    /// Amount of motion between each step for the Marquee progress bar (valid range: 0 to 1)
    /// </summary>
    public float MarqueeSpeed
    {
        get { return _delta; }
        // Not checked against the stated 0 to 1 range.
        set { _delta = value; }
    }

    /// <summary>
    /// The value of this progress bar.  This must be a number between Minimum and Maximum.
    /// </summary>
    [Browsable(false)]
    public int Value
    {
        get { return _value; }
        set
        {
            if (value != _value)
            {
                if (value < _min)
                    value = _min;
                if (value > _max)
                    value = _max;
                _value = value;
                // Refresh repaints at once rather than waiting, so progress shows even during a
                // busy loop on the UI thread.
                Refresh();
            }
        }
    }

    [Category("Behavior")]
    [Description("Text")]
    [Browsable(true)]
    [DefaultValue("")]
    public override string Text
    {
        get { return base.Text; }
        set { base.Text = value; }
    }



    /// <summary>
    /// Style: either Continuous or Marquee
    /// </summary>
    public ProgressBarStyle Style
    {
        get { return _style; }
        set
        {
            if (_style == value) 
                return;
            _style = value;
            // The timer runs only in Marquee style; other styles stop it.
            if (_style == ProgressBarStyle.Marquee)
                _tmrAnimate.Start();
            else
                _tmrAnimate.Stop();
        }
    }
}
