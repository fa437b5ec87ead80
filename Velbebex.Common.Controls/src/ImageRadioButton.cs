/*
 * Radio button drawn from one shared sprite image: a gradient background, the icon at the left and
 * the text beside it. Mouse and enabled-state events move _state between Normal, Hot, Pressed and
 * Disabled. OnPaint turns that state and Checked into the source cell to copy. The control resizes
 * itself to the icon plus the measured text whenever the text or font changes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms.VisualStyles;

[ToolboxBitmap(typeof(System.Windows.Forms.RadioButton))]
public class ImageRadioButton : System.Windows.Forms.RadioButton
{

    #region Constructors

    /// <summary>
    /// Construct this button with a caption.
    /// </summary>
    public ImageRadioButton(bool state, string text)
        : this(text)
    {
        Checked = state;
        // A button checked at construction shows the pressed cell until a mouse or enabled change
        // resets _state.
        _state = (state) ? PushButtonState.Pressed : PushButtonState.Normal;
    }

    /// <summary>
    /// Construct this object with a caption
    /// </summary>
    public ImageRadioButton(string text)
        : this()
    {
        Text = text;
    }

    #endregion

    private PushButtonState _state = PushButtonState.Normal;
    /// <summary>
    /// Loaded by the first instance and shared by all of them.
    /// </summary>
    private static Image _images;
    private Brush _foreBrush;

    /// <summary>
    /// Default constructor.  Load the graphics from our resources.
    /// </summary>
    public ImageRadioButton()
    {
        AutoSize = false;
        MinimumSize = new System.Drawing.Size(15, 15);
        _foreBrush = new SolidBrush(ForeColor);

        if (_images == null)
            _images = SkinnedControlPainter.LoadSkinnedImage("radiobutton.png");
        RecomputeSize();
    }

    protected override Size DefaultSize
    {
        get
        {
            return new Size(50, 15);
        }
    }

    protected override void OnForeColorChanged(EventArgs e)
    {
        base.OnForeColorChanged(e);
        _foreBrush = new SolidBrush(ForeColor);
    }

    protected override void OnTextChanged(EventArgs e)
    {
        base.OnTextChanged(e);
        RecomputeSize();
    }

    protected override void OnFontChanged(EventArgs e)
    {
        base.OnFontChanged(e);
        RecomputeSize();
    }

    private void RecomputeSize()
    {
        int w = (int)(_images.Width + CreateGraphics().MeasureString(Text, Font).Width + 3);
        // The height equals the icon width because each cell is square. A 15-pixel-wide image and
        // 40-pixel text give a 58 by 15 button.
        Size size = new Size(w, _images.Width);
        Size = size;
    }


    /// <summary>
    /// Minimum size of this button
    /// </summary>
    /// <remarks>This is the minimum size of the CheckBox itself, and excludes the label's space.</remarks>
    public override Size MinimumSize
    {
        get { return base.MinimumSize; }
        set { base.MinimumSize = value; }
    }

    private bool ShouldSerializeMinimumSize()
    {
        Size ms = MinimumSize;
        // 15 by 15 is the constructor's value, so it is left out of designer code.
        if (ms.Width == 15 && MinimumSize.Height == 15)
            return false;
        else
            return true;
    }


    /// <summary>
    /// You can't autosize this control since the icon is fixed size.
    /// </Summary>
    public override bool AutoSize
    {
        get { return false; }
        set { } // Do nothing
    }

    private bool ShouldSerializeAutoSize()
    {
        return false;
    }

    protected override void OnPaint(PaintEventArgs pevent)
    {
        int offset = 0;
        PushButtonState state = _state;
        switch (state)
        {
            case PushButtonState.Normal:
            case PushButtonState.Default:
                offset = 0;
                break;
            case PushButtonState.Disabled:
                offset = 3;
                break;
            case PushButtonState.Hot:
                offset = 1;
                break;
            case PushButtonState.Pressed:
                offset = 2;
                break;
        }


        // Cells are one image width high and stacked down the image as normal, hot, pressed,
        // disabled, so Pressed at width 15 starts at y 30.
        int graphicOffset = offset * _images.Width;

        // Background
        BackgroundPainter.CreateGradient(pevent.Graphics, BackColor, Size);

        // Icon
        if (Checked)
            graphicOffset += _images.Height / 2;
        // Checked cells sit in the lower half. Checked adds half the image height, so with a
        // 120-pixel image, checked and pressed starts at y 90.
        Rectangle src = new Rectangle(0, graphicOffset, _images.Width, _images.Width);
        Rectangle icon = new Rectangle(0, 0, _images.Width, _images.Width);
        pevent.Graphics.DrawImage(_images, icon, src, GraphicsUnit.Pixel);

        // Text
        Rectangle text = new Rectangle(_images.Width + 2, 0, Width - _images.Width - 2, Height);

        Rectangle realRect = text;
        SizeF size = pevent.Graphics.MeasureString(Text, Font);
        // Centres the measured text vertically: with Height 15 and text 13 high, Y is 1.
        realRect.Y = (int)((Height - size.Height + 1) / 2);
        // Moves the text back to the icon's right edge, while the focus rectangle keeps the
        // 2-pixel gap.
        realRect.X -= 2;
        realRect.Height = (int)size.Height;
        TextRenderer.DrawText(pevent.Graphics, Text, Font, realRect, Enabled ? ForeColor : Theme.DisabledColor, TextFormatFlags.Default);

        // Focus rectangle
        if (Focused)
            ControlPaint.DrawFocusRectangle(pevent.Graphics, text);
    }

    private bool _hover;

    protected override void OnEnabledChanged(EventArgs e)
    {
        // Hover is cleared, so a re-enabled button starts Normal even with the pointer over it.
        _hover = false;
        if (!Enabled)
            _state = PushButtonState.Disabled;
        else
            _state = PushButtonState.Normal;
        base.OnEnabledChanged(e);
        Invalidate();
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        // A release over the button goes to Hot, otherwise to Normal.
        if (_hover)
            _state = PushButtonState.Hot;
        else
            _state = PushButtonState.Normal;
        base.OnMouseUp(e);
        Invalidate();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        _state = PushButtonState.Pressed;
        base.OnMouseDown(e);
        Invalidate();
    }

    protected override void OnMouseEnter(EventArgs e)
    {
        // Only Normal turns Hot, so Pressed and Disabled are kept when the pointer enters.
        if (_state == PushButtonState.Normal)
            _state = PushButtonState.Hot;
        _hover = true;
        base.OnMouseEnter(e);
        Invalidate();
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        // Pressed is kept when the pointer leaves; only mouse-up clears it.
        if (_state == PushButtonState.Hot)
            _state = PushButtonState.Normal;
        _hover = false;
        base.OnMouseLeave(e);
        Invalidate();
    }
}
