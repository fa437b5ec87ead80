/*
 * A Label that hands all of its painting to a FadeAnimator bound to itself, and passes Interval
 * and FadeDuration straight through to that animator.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

public class FadingLabel : System.Windows.Forms.Label {
    private readonly FadeAnimator fader;

    public FadingLabel() {
        fader = new FadeAnimator(this, 1000, 300);
    }

    public int Interval {
        get {
            return fader.Interval;
        }
        set {
            fader.Interval = value;
        }
    }

    public int FadeDuration {
        get {
            return fader.FadeDuration;
        }
        set {
            fader.FadeDuration = value;
        }
    }

    /// <summary>
    /// base.OnPaint is not called, so the Label's own text drawing and any Paint event handlers are
    /// skipped; only the animator draws into the clip rectangle.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e) {
        fader.Paint(e.Graphics, e.ClipRectangle);
    }
}
