/*
 * Skins itself from vertical images turned a quarter. CalculateBounds lays out five regions from
 * left to right: the left button, the track before the thumb, the thumb, the track after it, and
 * the right button. CalculateThumb then sizes the thumb from the value range and places it from
 * lastThumbPos. While the thumb is held, a mouse move turns the pixel distance into a value
 * change.
 */
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The horizontal sibling of VerticalScrollBar, skinned with its images turned a quarter.
/// </summary>
[ToolboxBitmap(typeof(HScrollBar))]
public sealed class HorizontalScroller : ScrollBarBase {
    public HorizontalScroller() {
        // The control draws itself, double-buffered.
        this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
        this.Height = 16;

        // Each instance loads and turns its own copies of the images.
        s_buttonImage = Turned("scrollvertbutton.png");
        s_thumbButtonImage = Turned("thumbvertbutton.png");
        shaftImage = Turned("scrollshaftvert.png");
        upArrow = Turned("scrollup_glyph.png");
        downArrow = Turned("scrolldown_glyph.png");
        thumbButton_glyph = Turned("scrollthumbbuttonvert_glyph.png");

        CalculateBounds();
    }

    /// <summary>
    /// Turns a vertical skin image so its top becomes the left.
    /// </summary>
    private static Image Turned(string name) {
        Image image = SkinnedControlPainter.LoadSkinnedImage(name);
        if (image != null)
            image.RotateFlip(RotateFlipType.Rotate270FlipNone);
        return image;
    }

    protected override int GetAxisPosition(Point location) {
        return location.X;
    }

    protected override void CalculateBounds() {
        // Buttons are as long as the bar is high, unless the bar is at most two heights wide. Then
        // each button takes half the width, so 24x16 gives 12-pixel buttons.
        int buttonLength = (this.Width <= (2 * this.Height)) ? (this.Width / 2) : this.Height;
        baseBounds = new Rectangle(0, 0, buttonLength, this.Height);
        thumbTopBounds = new Rectangle(baseBounds.Right, 0, 0, this.Height);
        baseBoundsDown = new Rectangle(this.Width - buttonLength, 0, buttonLength, this.Height);
        // The thumb gets a width only if three squares fit. CalculateThumb later resets the thumb
        // and both track pieces.
        thumbBounds = new Rectangle(thumbTopBounds.Right, 0, (this.Width >= (3 * this.Height)) ? this.Height : 0, this.Height);
        thumbBottomBounds = new Rectangle(thumbBounds.Right, 0, this.Width - baseBoundsDown.Left, this.Height);
    }

    protected override void OnCreateControl() {
        this.MinimumSize = new Size(8, 16);
        base.OnCreateControl();
        CalculateThumb();
        this.Redraw(true);
    }

    protected override void CalculateThumb() {
        if (thumbBounds.IsEmpty) {
            return;
        }
        int delta = maxValue - minValue;
        int trackSpace = this.Width - (2 * this.Height);
        // When one page covers the whole range, the length is one less, so the thumb stays shorter
        // than the track.
        int length = (largeChange == delta) ? (largeChange - 1) : largeChange;
        int thumbLen = 0;
        // A zero range avoids dividing by zero by using 1, and it leaves the length at 0, which
        // the clamps below raise.
        if (delta == 0) {
            delta = 1;
        } else {
            // With range 100, largeChange 10 and a 200x16 bar, the track is 168 and the thumb
            // 10*168/100 = 16.
            thumbLen = (trackSpace <= 0) ? -1 : ((length * trackSpace) / delta);
        }
        int maxLen = this.Width - (baseBounds.Width + baseBoundsDown.Width);
        // The thumb fits between the buttons and is at least 16 pixels long. If even 16 pixels
        // does not fit, it gets no width.
        if (thumbLen > maxLen) {
            thumbLen = maxLen;
        }
        if (thumbLen < 16) {
            thumbLen = 16;
        }
        if (thumbLen > maxLen) {
            thumbLen = 0;
        }
        thumbBounds.Width = thumbLen;
        // Continuing the example, lastThumbPos 50 gives (168-16)*50/100 = 76, so the thumb starts
        // at x 92.
        int thumbDistance = (maxValue == minValue) ? 0 : (int) ((trackSpace - thumbLen) * lastThumbPos / delta);
        thumbBounds.X = thumbDistance + baseBounds.Right;
        thumbTopBounds.X = baseBounds.Right;
        thumbTopBounds.Width = thumbDistance;
        thumbBottomBounds.X = thumbBounds.Right;
        thumbBottomBounds.Width = baseBoundsDown.Left - thumbBounds.Right;
        // Refresh repaints right away rather than waiting for the next paint.
        this.Refresh();
    }

    protected override void OnMouseMove(MouseEventArgs e) {
        this.ResetPositionTimer();
        if (thumbMouseDown) {
            int delta = e.Location.X - msPrevLoc;
            // The pixel move is scaled by range over free track: 10 pixels with range 100 and 152
            // free pixels passes about 6.58.
            SetValue((float) delta * (maxValue - minValue) / (Width - (2 * Height) - thumbBounds.Width));
        }
        base.OnMouseMove(e);
    }
}
