using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Paints a control's text fading in at the start of every interval, over the fade duration
/// (both in milliseconds), and repaints the control while a fade runs.
/// </summary>
public class FadeAnimator
{
    private readonly Control control;
    private readonly Timer timer;
    private int fadeDuration;

    public FadeAnimator(Control control, int interval, int duration)
    {
        this.control = control;
        fadeDuration = duration;
        timer = new Timer();
        timer.Interval = 40;
        timer.Tick += (s, e) => { if (Phase() < fadeDuration + timer.Interval) control.Invalidate(); };
        Interval = interval;
        timer.Start();
    }

    public int Interval { get; set; }

    public int FadeDuration
    {
        get { return fadeDuration; }
        set { fadeDuration = value; }
    }

    private int Phase()
    {
        return Interval > 0 ? (Environment.TickCount & int.MaxValue) % Interval : int.MaxValue;
    }

    public void Paint(Graphics graphics, Rectangle bounds)
    {
        int phase = Phase();
        int alpha = (fadeDuration > 0 && phase < fadeDuration) ? 255 * phase / fadeDuration : 255;
        using (Brush back = new SolidBrush(control.BackColor))
            graphics.FillRectangle(back, bounds);
        using (Brush fore = new SolidBrush(Color.FromArgb(alpha, control.ForeColor)))
            graphics.DrawString(control.Text, control.Font, fore, bounds);
    }
}
