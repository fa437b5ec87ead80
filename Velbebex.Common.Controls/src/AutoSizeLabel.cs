/*
 * Label that, while word wrap is on, keeps its height equal to what its text needs at its current
 * width, and paints its own background and text. UpdateLayout runs after every text, font or size
 * change. It sets Height, which raises a size change and calls it again, so the _measuring flag
 * stops that nested call. Font and BackColor default to theme values, and their ShouldSerialize
 * and Reset pairs let the designer write only values that differ.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Velbebex.Common;

public class AutoSizeLabel : System.Windows.Forms.Label
{
    public AutoSizeLabel()
    {
        // OnPaint fills the whole display area, so the empty OnPaintBackground below leaves
        // nothing unpainted.
        SetStyle(ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        SetStyle(ControlStyles.StandardDoubleClick, false);
        AutoSize = false;
        Padding = Margin = Padding.Empty;
        Font = Theme.DefaultFont;
        BackColor = Theme.Background;
    }

    protected override Padding DefaultMargin
    {
        get { return Padding.Empty; }
    }

    public event ChangeHandler WordWrapChanged;

    private bool _wordWrap = true;
    public bool WordWrap
    {
        get { return _wordWrap; }
        set
        {
            if (_wordWrap == value)
                return;

            _wordWrap = value;

            if (WordWrapChanged != null)
                WordWrapChanged();

            UpdateLayout();
        }
    }

    bool _measuring;

    void UpdateLayout()
    {
        // With wrapping off, the current height is kept as it is.
        if (_measuring || !_wordWrap)
            return;
        try
        {
            _measuring = true;
            // The width is fixed and the height unbounded, so the measured height is what the
            // wrapped text needs, for example three lines' height when the text breaks three
            // times.
            Size s = new Size(Width, int.MaxValue);
            s = TextRenderer.MeasureText(Text, Font, s, TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);
            Height = s.Height;
        }
        finally
        {
            _measuring = false;
        }
    }

    public override Font Font
    {
        get { return base.Font; }
        // Assigning null restores the theme font.
        set { base.Font = value ?? Theme.DefaultFont; }
    }

    private bool ShouldSerializeFont()
    {
        return Font != Theme.DefaultFont;
    }

    private void ResetFont()
    {
        Font = Theme.DefaultFont;
    }

    public override Color BackColor
    {
        get { return base.BackColor; }
        set { base.BackColor = value; }
    }

    private bool ShouldSerializeBackColor()
    {
        return BackColor != Theme.Background;
    }

    private void ResetBackColor()
    {
        BackColor = Theme.Background;
    }

    [Localizable(true)]
    public override string Text
    {
        get { return base.Text; }
        set { base.Text = value; }
    }

    private bool ShouldSerializeText()
    {
        return !string.IsNullOrEmpty(Text);
    }

    private void ResetText()
    {
        Text = string.Empty;
    }

    protected override void OnTextChanged(EventArgs e)
    {
        base.OnTextChanged(e);
        UpdateLayout();
    }

    protected override void OnFontChanged(EventArgs e)
    {
        base.OnFontChanged(e);
        UpdateLayout();
    }

    protected override void OnSizeChanged(EventArgs e)
    {
        base.OnSizeChanged(e);
        UpdateLayout();
    }

    protected override void OnPaintBackground(PaintEventArgs pevent)
    {
        // Background is drawn in OnPaint
    }

    public event PaintEventHandler Painted;
    
    protected override void OnPaint(PaintEventArgs e)
    {
        Color bg = BackColor;
        // A disabled label ignores BackColor: inside a ContentPanel it takes the theme highlight
        // background, elsewhere the plain theme background.
        if (!Enabled)
            bg = (Parent is ContentPanel) ? Theme.HighlightBackground : Theme.Background;
        using (Brush brush = new SolidBrush(bg))
            e.Graphics.FillRectangle(brush, DisplayRectangle);

        Color c = ForeColor;
        // Each channel maps c to c*0.25+192: black 0 becomes 192, 128 becomes 224, and 255 becomes
        // 255 after truncation.
        if (!Enabled)
            c = Color.FromArgb((int)(c.R * 0.25 + 192), (int)(c.G * 0.25 + 192), (int)(c.B * 0.25 + 192)); // forecolor at 25% blended with 75% background
        Rectangle r = DisplayRectangle;
        // TextOffset moves only the text, not the background fill.
        r.Location += _textOffset;
        TextFormatFlags format = TextFormatFlags.Default;
        if (_wordWrap)
            format = TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak;
        TextRenderer.DrawText(e.Graphics, Text, Font, r, c, format);

        if (Painted != null)
            Painted(this, e);
    }

    private Size _textOffset = Size.Empty;

    /// <summary>
    /// Setting it repaints the label but does not re-measure its height.
    /// </summary>
    public Size TextOffset
    {
        get { return _textOffset; }
        set
        {
            _textOffset = value;
            Invalidate();
        }
    }
}
