using System;
using System.Drawing;
using System.Windows.Forms;

public partial class RepeatButton : Button
{
    private Icon icon;
    private readonly Timer repeatTimer;
    private bool timerFired;
    private bool repeatEnabled;
    private int initialDelay = 1000;
    private int repeatInterval = 100;
    /// <summary>
    /// 0 normal, 1 pointer over the button, 2 pressed.
    /// </summary>
    protected int buttonState;

    public RepeatButton()
    {
        this.SetStyle(ControlStyles.Selectable, false);
        this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        this.SetStyle(ControlStyles.UserPaint, true);

        this.Cursor = Cursors.Arrow;

        repeatTimer = new Timer();
        repeatTimer.Tick += RepeatTimer_Tick;
        repeatTimer.Enabled = false;
    }

    private void RepeatTimer_Tick(object sender, EventArgs e)
    {
        timerFired = true;
        repeatTimer.Interval = repeatInterval;
        OnClick(EventArgs.Empty);
    }

    protected override void OnMouseEnter(EventArgs e)
    {
        base.OnMouseEnter(e);
        buttonState = 1;
        this.Refresh();
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        buttonState = 0;
        this.Refresh();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        // Cleared on each press so a quick click that never reached the timer still raises its
        // normal mouse-up.
        timerFired = false;
        // The first repeat waits the longer initial delay; the tick handler decides the later
        // interval.
        repeatTimer.Interval = initialDelay;
        repeatTimer.Enabled = repeatEnabled;

        buttonState = 2;
        this.Refresh();
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        // When the timer has fired, the release is not passed on, so a held press does not add one
        // more click.
        if (timerFired == false)
        {
            base.OnMouseUp(e);
        }

        repeatTimer.Enabled = false;

        buttonState = 1;
        this.Refresh();
    }

    /// <summary>
    /// Gets or sets the icon to draw on face of button.
    /// </summary>
    public Icon Icon
    {
        get => icon;
        set
        {
            if (icon != value)
            {
                icon = value;

                this.Invalidate();
            }
        }
    }

    /// <summary>
    /// Gets or sets a flag indicating whether continuous mouse down through timer is enabled.
    /// </summary>
    public bool RepeatEnabled
    {
        get => repeatEnabled;
        set
        {
            // Stopping the timer first means turning repeat off mid-press ends any pending repeat
            // at once.
            repeatTimer.Enabled = false;

            repeatEnabled = value;
        }
    }

    /// <summary>
    /// Gets or sets the delay, in milliseconds, before mouse down is initiated through timer.
    /// </summary>
    public int InitialDelay
    {
        get => initialDelay;
        set
        {
            initialDelay = value;

            // Delays under 100 ms are raised to 100, so a value of 0 or less never gives a
            // zero-interval timer.
            if (initialDelay < 100)
            {
                initialDelay = 100;
            }
        }
    }

    /// <summary>
    /// Gets or sets the time, in milliseconds, between mouse downs.
    /// </summary>
    public int RepeatInterval
    {
        get => repeatInterval;
        set
        {
            repeatInterval = value;

            // Same 100 ms floor as InitialDelay.
            if (repeatInterval < 100)
            {
                repeatInterval = 100;
            }
        }
    }
}
