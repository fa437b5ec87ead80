/*
 * A tree view that draws nodes itself. A node with an image gets a highlight behind its text when
 * selected, then its image from NodeImageList to the left, a dotted vertical line at x = 9, and
 * its text. A node whose ImageIndex is -1 is left to default drawing and cannot be selected.
 * NodeImageList has to be set before any node with an image is drawn, since drawing reads from it
 * without a null check.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

public class DottedLineTreeView : TreeView
{
    private ImageList nodeImageList;
    private Pen linePen;
    public DottedLineTreeView()
    {
        this.DrawMode = TreeViewDrawMode.OwnerDrawAll;
        this.LineColor = SystemColors.GrayText;
        this.linePen = new Pen(this.LineColor, 1f);
        this.linePen.DashStyle = DashStyle.Dot;
        // The offset follows the parity of Indent at construction time: an even Indent gives 1 and
        // an odd Indent gives 0, which shifts the dot pattern by one pixel.
        this.linePen.DashOffset = 1 - this.Indent % 2;
        return;
    }

    public ImageList NodeImageList
    {
        get
        {
            return this.nodeImageList;
        }

        set
        {
            this.nodeImageList = value;
        }
    }
    
    protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
    {
        base.OnBeforeSelect(e);
        // Cancelling for null and imageless nodes leaves the selection where it was when such a
        // node is clicked or reached by keyboard.
        e.Cancel = e.Node == null || e.Node.ImageIndex == -1;
        return;
    }
    
    protected override void OnDrawNode(DrawTreeNodeEventArgs e)
    {
        e.DrawDefault = true;
        if (e.Node.ImageIndex != -1)
        {
            bool isSelected;
            SizeF textSize;
            Rectangle highlightBounds;
            Color textColor;
            Rectangle bounds = e.Bounds;
            // With empty bounds nothing is drawn here and default drawing stays on.
            if (!bounds.IsEmpty)
            {
                isSelected = e.Node == this.SelectedNode;
                if (isSelected)
                {
                    textSize = e.Graphics.MeasureString(e.Node.Text, base.Font);
                    highlightBounds = e.Node.Bounds;
                    // The band is as wide as the measured text rather than the node bounds; for
                    // example, a measured width of 42.7 gives a 42-pixel band.
                    highlightBounds.Width = (int)textSize.Width;
                    e.Graphics.FillRectangle(SystemBrushes.Highlight, highlightBounds);
                }
                this.linePen.Color = this.LineColor;
                e.Graphics.DrawImage(this.nodeImageList.Images[e.Node.ImageIndex], e.Node.Bounds.Left - this.nodeImageList.ImageSize.Width - 2, e.Node.Bounds.Top);
                // The line spans the full node height when another visible node follows, and stops
                // at the vertical middle for the last one; for example, Top 40 and Height 16 end
                // the line at 48.
                e.Graphics.DrawLine(this.linePen, 9, e.Node.Bounds.Top, 9, e.Node.NextVisibleNode != null ? e.Node.Bounds.Bottom : e.Node.Bounds.Top + e.Node.Bounds.Height / 2);
                textColor = isSelected ? SystemColors.HighlightText : SystemColors.ControlText;
                TextRenderer.DrawText(e.Graphics, e.Node.Text, this.Font, new Point(e.Node.Bounds.Left, e.Node.Bounds.Top + 1), textColor, TextFormatFlags.Default);
                e.DrawDefault = false;
            }
        }
        return;
    }
    
    protected override void OnAfterCollapse(TreeViewEventArgs e)
    {
        base.OnAfterCollapse(e);
        // Only imageless nodes get a repaint of their own bounds after collapsing.
        if (e.Node.ImageIndex == -1)
        {
            this.Invalidate(e.Node.Bounds);
        }
        return;
    }
}
