/*
 * OnPaint works out one push-button state from Enabled, buttonState and IsDefault. It then paints
 * the face, or just the back color, followed by the glyph frame and the text. The two static a
 * overloads reuse the same DrawFace and DrawText, so grid cells look like the control. Clicked is
 * a second click event raised after the base click handling. Only the parameterless constructor
 * makes the button selectable; the others leave that to setCanGetFocus.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

/// <summary>
/// A skinned push button showing its text, or one frame per state of a glyph strip; it can repeat
/// its click while held. The static methods paint the same face into a grid cell.
/// </summary>
public class CellButtonPainter : RepeatButton
{
    private readonly Image glyph;
    /// <summary>
    /// Defaults for constructors that pass no glyph: one frame and a drawn face.
    /// </summary>
    private readonly int frameCount = 1;
    private readonly bool drawFace = true;

    public event EventHandler Clicked;

    public CellButtonPainter()
    {
        SetStyle(ControlStyles.Selectable, true);
    }

    public CellButtonPainter(Image glyph, int frameCount, bool drawFace)
    {
        this.glyph = glyph;
        // At least one frame, so frameCount - 1 below is never negative.
        this.frameCount = Math.Max(1, frameCount);
        this.drawFace = drawFace;
    }

    public CellButtonPainter(int width, int height)
    {
        Size = new Size(width, height);
    }

    public void SetAutoRepeat(bool value)
    {
        RepeatEnabled = value;
    }

    public void setCanGetFocus(bool value)
    {
        SetStyle(ControlStyles.Selectable, value);
    }

    public void AddClick(EventHandler handler)
    {
        Click += handler;
    }

    public void AddFocusHandler(EventHandler handler)
    {
        GotFocus += handler;
    }

    protected override void OnClick(EventArgs e)
    {
        base.OnClick(e);
        // Clicked subscribers run after the base click, and so after handlers added through
        // AddClick.
        if (Clicked != null)
            Clicked(this, e);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        // Disabled wins over everything. buttonState 2 maps to Pressed and 1 to Hot, and Default
        // applies only when neither is set.
        PushButtonState state = !Enabled ? PushButtonState.Disabled
            : buttonState == 2 ? PushButtonState.Pressed
            : buttonState == 1 ? PushButtonState.Hot
            : IsDefault ? PushButtonState.Default : PushButtonState.Normal;
        if (drawFace)
            DrawFace(e.Graphics, ClientRectangle, false, state);
        else
            BackgroundPainter.SetBackColor(e.Graphics, BackColor, Size);
        if (glyph != null)
        {
            // The state's frame is capped at the strip's last frame, so a one-frame strip always
            // shows frame 0.
            int frame = Math.Min(SkinnedControlPainter.GetPushButtonStateIndex(state), frameCount - 1);
            SkinnedControlPainter.DrawImageFrame(e.Graphics, ClientRectangle, glyph, frame, frameCount);
        }
        DrawText(e.Graphics, ClientRectangle, Text, Font, state);
    }

    public static void a(Graphics graphics, Rectangle bounds, string text, int padding, bool isChecked, PushButtonState state)
    {
        DrawFace(graphics, bounds, isChecked, state);
        // Negative inflation shrinks every side, so a 100x20 cell with padding 2 centres its text
        // in 96x16.
        bounds.Inflate(-padding, -padding);
        DrawText(graphics, bounds, text, Theme.DefaultFont, state);
    }

    public static void a(Graphics graphics, Rectangle bounds, string text, Image image, bool isChecked, PushButtonState state)
    {
        DrawFace(graphics, bounds, isChecked, state);
        if (image != null)
            graphics.DrawImage(image, bounds.X + (bounds.Width - image.Width) / 2, bounds.Y + (bounds.Height - image.Height) / 2, image.Width, image.Height);
        DrawText(graphics, bounds, text, Theme.DefaultFont, state);
    }

    /// <summary>
    /// Pressed or checked faces are dark, hot ones light; the default button gets the accent border.
    /// </summary>
    private static void DrawFace(Graphics graphics, Rectangle bounds, bool isChecked, PushButtonState state)
    {
        // A checked cell looks the same as a pressed one.
        Color face = (isChecked || state == PushButtonState.Pressed) ? Theme.Border
            : state == PushButtonState.Hot ? Theme.HighlightBackground : Theme.Background;
        using (Brush brush = new SolidBrush(face))
            graphics.FillRectangle(brush, bounds);
        using (Pen pen = new Pen(state == PushButtonState.Default ? Theme.Accent : Theme.Border))
            graphics.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
    }

    private static void DrawText(Graphics graphics, Rectangle bounds, string text, Font font, PushButtonState state)
    {
        if (string.IsNullOrEmpty(text))
            return;
        Color color = state == PushButtonState.Disabled ? Theme.DisabledColor : Theme.TextColor;
        // Text is centred both ways and cut with an ellipsis when too long.
        TextRenderer.DrawText(graphics, text, font, bounds, color,
            TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
    }
}
