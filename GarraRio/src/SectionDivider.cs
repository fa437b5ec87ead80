/*
 * User control that paints two three-pixel blue bands. They run from 10 px right of the button
 * panel to the right edge of the I/O panels. One sits under the button panel and the other ends at
 * the top of the on/off button.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal partial class SectionDivider : UserControl
{
    private IContainer components = null;

    public SectionDivider()
    {
        this.InitializeComponent();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);

        // Example: a button panel at X 5 with width 80 starts the lines at X 95.
        int leftEdge = digitalIOButtonPanel.Location.X + digitalIOButtonPanel.Width + 10;
        int rightEdge = digitalIOPanels.Location.X + digitalIOPanels.Width;
        int top = digitalIOButtonPanel.Location.Y + digitalIOButtonPanel.Height;
        // The lower band is anchored to the on/off button's top edge, so moving the button moves
        // the band.
        int bottom = onOffButton.Location.Y;
        Pen top_pen = new Pen(Color.FromArgb(99, 186, 255));
        Pen middle_pen = new Pen(Color.FromArgb(136, 206, 255));
        Pen sit_pen = new Pen(Color.FromArgb(180, 226, 254));
        // In each band the darkest line is at the anchor edge, with lighter lines toward the gap
        // between the bands. The top band goes from top to top+2; the bottom band goes from
        // bottom-2 to bottom.
        e.Graphics.DrawLine(sit_pen, leftEdge, top + 2, rightEdge, top + 2);
        e.Graphics.DrawLine(middle_pen, leftEdge, top + 1, rightEdge, top + 1);
        e.Graphics.DrawLine(top_pen, leftEdge, top, rightEdge, top);
        e.Graphics.DrawLine(sit_pen, leftEdge, bottom - 2, rightEdge, bottom - 2);
        e.Graphics.DrawLine(middle_pen, leftEdge, bottom - 1, rightEdge, bottom - 1);
        e.Graphics.DrawLine(top_pen, leftEdge, bottom, rightEdge, bottom);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}
