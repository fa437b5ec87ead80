/*
 * Draws a vertical scroll bar from skin images using five stacked rectangles: the up button, the
 * track above the thumb, the thumb, the track below it and the down button. CalculateBounds sets
 * the buttons from the control size. CalculateThumb sizes the thumb in proportion to largeChange
 * over the value range and places it from lastThumbPos. The range, change and position fields and
 * SetValue come from ScrollBarBase. Dragging the thumb turns pixel movement into a value change
 * scaled by the free track length.
 */
using System.Drawing;
using System.Windows.Forms;

[ToolboxBitmap(typeof(VScrollBar))]
public sealed class VerticalScrollBar : ScrollBarBase {
    public VerticalScrollBar() {
        // Styles:
        this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

        // Size:
        this.Width = 16;

        // Images:
        s_buttonImage = SkinnedControlPainter.LoadSkinnedImage("scrollvertbutton.png");
        s_thumbButtonImage = SkinnedControlPainter.LoadSkinnedImage("thumbvertbutton.png");
        shaftImage = SkinnedControlPainter.LoadSkinnedImage("scrollshaftvert.png");
        upArrow = SkinnedControlPainter.LoadSkinnedImage("scrollup_glyph.png");
        downArrow = SkinnedControlPainter.LoadSkinnedImage("scrolldown_glyph.png");
        thumbButton_glyph = SkinnedControlPainter.LoadSkinnedImage("scrollthumbbuttonvert_glyph.png");

        // Calculations:
        CalculateBounds();
    }

    /// <summary>
    /// Buttons are squares as wide as the control, unless the height is at most twice the width, in
    /// which case each takes half the height: width 16 with height 20 gives 10 px buttons, and
    /// height 100 gives 16 px buttons. The thumb starts as a square only when the bar is at least
    /// three widths tall, otherwise at height zero, and CalculateThumb refines it.
    /// </summary>
    protected override void CalculateBounds() {
        // Style bounds:
        int buttonLength = (this.Height <= (2 * this.Width)) ? (this.Height / 2) : this.Width;

        // Sets the sizes for the up arrow:
        baseBounds = new Rectangle(0, 0, this.Width, buttonLength);

        // Spacer above thumb
        thumbTopBounds = new Rectangle(0, baseBounds.Bottom, this.Width, 0);

        // Down bars:
        baseBoundsDown = new Rectangle(0, this.Height - buttonLength, this.Width, buttonLength);

        // Thumb:
        thumbBounds = new Rectangle(0, thumbTopBounds.Bottom, this.Width,
                                    (this.Height >= (3 * this.Width)) ? this.Width : 0);

        thumbBottomBounds = new Rectangle(0, thumbBounds.Bottom, this.Width, this.Height - baseBoundsDown.Top);
    }

    protected override void OnCreateControl() {
        this.SuspendLayout();

        // Width is fixed at 16 px while the height may vary.
        this.MinimumSize = new Size(16, 8);
        this.MaximumSize = new Size(16, 32767);

        base.OnCreateControl();

        // Calculations:
        CalculateThumb();

        this.ResumeLayout();
        this.Redraw(true);
    }

    protected override void CalculateThumb() {
        if(thumbBounds.IsEmpty) {
            return;
        }

        // Range of the thumb:
        int delta = maxValue - minValue;

        // Track space:
        int trackSpace = (this.Height) - (2 * this.Width);

        // Proporcional size of thumb:
        int length = (largeChange == delta) ? (largeChange - 1) : largeChange;

        // Stays 0 when the range is empty, so the minimum below then sets it to 16.
        int thumbLen = 0;

        if(delta == 0) {
            delta = 1;
        } else {
            // With a range of 0 to 100, largeChange 10, Height 216 and Width 16, the track is 184
            // px and the thumb is 10 * 184 / 100 = 18 px.
            thumbLen = (trackSpace <= 0) ? -1 : ((length * trackSpace) / delta);
        }

        // What would be the maximum thumb length available?
        int maxLen = this.Height - (baseBounds.Height + baseBoundsDown.Height);
        if(thumbLen > maxLen) {
            thumbLen = maxLen;
        }

        // Checkings to make the OnPaint look better:
        if(thumbLen < 16) {
            // The thumb is at least 16 px; if even that does not fit between the buttons, its
            // height becomes 0.
            thumbLen = 16;
        }
        if(thumbLen > maxLen) {
            thumbLen = 0;
        }

        // Set the max top length:
        thumbBounds.Height = thumbLen;

        // Set the thumb position:
        int thumbDistance = (int) ((trackSpace - thumbLen) * lastThumbPos / delta);

        // An empty range pins the thumb to the top, and delta was set to 1 above only to keep the
        // division valid. With lastThumbPos 50 in the example, the thumb sits (184 - 18) * 50 /
        // 100 = 83 px below the up button.
        if(maxValue == minValue) {
            thumbDistance = 0;
        }

        // Adjust bar bound positions
        thumbBounds.Y = thumbDistance + baseBounds.Bottom;

        thumbTopBounds.Y = baseBounds.Bottom;
        thumbTopBounds.Height = thumbDistance;

        // The lower track fills the space from the thumb to the down button.
        thumbBottomBounds.Y = thumbBounds.Bottom;
        thumbBottomBounds.Height = baseBoundsDown.Top - thumbBounds.Bottom;

        this.Refresh();
    }

    /// <summary>
    /// While dragging, the pixel offset from msPrevLoc is scaled by the range over the free track
    /// length; in the example, 166 free pixels and a range of 100 turn a 10 px drag into about
    /// 6.02, which is passed to SetValue.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e) {
        this.ResetPositionTimer();
        if(thumbMouseDown) {
            int delta = e.Location.Y - msPrevLoc;
            SetValue((float) (delta) * (float) (maxValue - minValue) / (float) (Height - (2*Width) -
                                                                                thumbBounds.Height));
        }
        base.OnMouseMove(e);
    }
}
