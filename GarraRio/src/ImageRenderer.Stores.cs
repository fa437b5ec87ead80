using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

partial class ImageRenderer
{
    private GraphView2 m_store;
    private GraphView2 m_secondaryStore;

    /// <summary>
    /// The analog view as shown on screen, drawn into a bitmap of the given size.
    /// </summary>
    private Bitmap GetImageLogViewer(int width, int height, bool allMsos, bool includeHistory, IEnumerable<Annotation> legends, out RectangleF cursorReadout, bool captureCursorReadout, bool captureLogViewer)
    {
        cursorReadout = RectangleF.Empty;
        return DrawView(m_store, width, height);
    }

    /// <summary>
    /// The digital view (the sibling graph when there is one) drawn into a bitmap of the given size.
    /// </summary>
    private Bitmap GetImageOscilloscopeView(int width, int height, bool allMsos, bool includeHistory, IEnumerable<Annotation> legends, out RectangleF cursorReadout, bool captureCursorReadout)
    {
        cursorReadout = RectangleF.Empty;
        return DrawView(m_secondaryStore ?? m_store, width, height);
    }

    /// <summary> The view is drawn whole at its own size, then scaled to the size asked for </summary>
    private static Bitmap DrawView(Control view, int width, int height)
    {
        Bitmap bitmap = new Bitmap(width, height);
        using (Bitmap whole = new Bitmap(Math.Max(1, view.Width), Math.Max(1, view.Height)))
        {
            using (Graphics graphics = Graphics.FromImage(whole))
            {
                graphics.Clear(view.BackColor);
            }
            view.DrawToBitmap(whole, new Rectangle(Point.Empty, whole.Size));
            using (Graphics graphics = Graphics.FromImage(whole))
            {
                DrawChildren(view, graphics, Point.Empty);
            }
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.DrawImage(whole, new Rectangle(0, 0, width, height));
            }
        }
        return bitmap;
    }

    /// <summary> Mono's DrawToBitmap leaves child controls out: each is drawn on its own and put at its place </summary>
    private static void DrawChildren(Control parent, Graphics graphics, Point origin)
    {
        for (int i = parent.Controls.Count - 1; i >= 0; i--)
        {
            Control child = parent.Controls[i];
            if (!child.Visible || child.Width <= 0 || child.Height <= 0)
            {
                continue;
            }
            Point at = new Point(origin.X + child.Left, origin.Y + child.Top);
            using (Bitmap own = new Bitmap(child.Width, child.Height))
            {
                child.DrawToBitmap(own, new Rectangle(Point.Empty, child.Size));
                graphics.DrawImageUnscaled(own, at);
            }
            DrawChildren(child, graphics, at);
        }
    }
}
