/*
 * Two owner-drawn buttons that paint their own frame and text in a small fixed font. ToggleButton
 * keeps a pressed or flat state that each click flips, and its paint step passes that state to the
 * system button drawing. FlatButton has no state and draws a one-pixel border in the flat border
 * color. Both turn on UserPaint so their OnPaint replaces the default drawing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

public class ToggleButton : Button
{
    /// <summary>
    /// Starts as Pushed; each click flips it between Pushed and Flat, and OnPaint hands it to
    /// ControlPaint.DrawButton.
    /// </summary>
    private ButtonState state = ButtonState.Pushed;

    public ToggleButton()
    {
        SetStyle(ControlStyles.UserPaint, true);
        FlatAppearance.BorderColor = Color.Black;
        Font = new Font("Microsoft Sans Serif", (float)6.75);
        TextAlign = ContentAlignment.MiddleLeft;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        // The white fill below covers all but the outer one-pixel edge of this frame, so only that
        // edge shows the state.
        ControlPaint.DrawButton(
            e.Graphics, this.ClientRectangle, state);

        e.Graphics.FillRectangle(
            new SolidBrush(Color.White),
            this.ClientRectangle.Left + 1,
            this.ClientRectangle.Top + 1,
            this.ClientRectangle.Width - 2,
            this.ClientRectangle.Height - 2);

        using (Brush brush = new SolidBrush(ForeColor))
        {
            SizeF size = e.Graphics.MeasureString(Text, Font);

            float x = (ClientSize.Width - size.Width) / 2f;
            // With a 20 px client and 12 px tall text, y is 4; text taller than the client gives a
            // negative y, which is raised to 2.
            float y = (ClientSize.Height - size.Height) / 2f;

            x = Math.Max(2, x);
            y = Math.Max(2, y);

            // Text starts 1 px from the left, just inside the frame, at the clamped vertical
            // position.
            e.Graphics.DrawString(Text, Font, brush, 1, y);
        }
    }

    protected override void OnClick(EventArgs e)
    {
        base.OnClick(e);

        state = state == ButtonState.Flat ?
            ButtonState.Pushed : ButtonState.Flat;

        // Repaints so the frame is drawn in the flipped state.
        Invalidate();
    }
}

public class FlatButton : Button
{
    public FlatButton()
    {
        SetStyle(ControlStyles.UserPaint, true);
        BackColor = Color.White;
        FlatAppearance.BorderColor = Color.Black;
        FlatStyle = FlatStyle.Flat;
        Font = new Font("Microsoft Sans Serif", (float)6.75);
        Margin = new Padding(0);
        TextAlign = ContentAlignment.MiddleLeft;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        using (Brush brush = new SolidBrush(ForeColor))
        {
            SizeF size = e.Graphics.MeasureString(Text, Font);

            float x = (ClientSize.Width - size.Width) / 2f;
            float y = (ClientSize.Height - size.Height) / 2f;

            x = Math.Max(2, x);
            y = Math.Max(2, y);

            e.Graphics.DrawString(Text, Font, brush, 0, y);
        }

        using (Pen pen = new Pen(FlatAppearance.BorderColor))
        {
            // DrawRectangle covers one pixel more than the size it is given, so both sides shrink
            // by one to keep the border inside the client area.
            e.Graphics.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
        }
    }

    protected override void OnClick(EventArgs e)
    {
        base.OnClick(e);

        Invalidate();
    }
}
