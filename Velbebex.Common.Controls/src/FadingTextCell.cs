/*
 * A grid text cell that paints through a FadeAnimator bound to a private Label that is never added
 * to any control, copying the cell's formatted text and font into that label just before each
 * paint.
 */
using System.Windows.Forms;

public class FadingTextCell : DataGridViewTextBoxCell {
    private readonly FadeAnimator fader;
    private readonly Label label = new Label();

    public FadingTextCell() {
        fader = new FadeAnimator(label, 1000, 300);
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

    protected override void Paint(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts) {
        // A null formatted value becomes empty text.
        label.Text = formattedValue != null ? formattedValue.ToString() : string.Empty;
        label.Font = cellStyle.Font;
        // The base Paint is not called, so background, borders and selection drawing are left to
        // the animator, which gets the whole cell bounds rather than the clip bounds.
        fader.Paint(graphics, cellBounds);
    }
}
