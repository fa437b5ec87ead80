using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// PlotControl's other half: the back buffer the graph's picture is copied into and painted from.
/// </summary>
internal partial class PlotControl
{
    private Bitmap gza;

    /// <summary> Held while a graph is drawn or its picture copied: views draw from several threads, and cairo takes one at a time </summary>
    internal static readonly object DrawLock = new object();

    private void a(Size size, Graphics graphics)
    {
        lock (DrawLock)
        {
            this.ReleaseBuffer();
            this.gza = new Bitmap(size.Width, size.Height, graphics);
            this.gzb.a(this);
            this.a(this.gzb.d());
        }
    }

    /// <summary>
    /// Copies the graph's rendered picture into the back buffer and repaints.
    /// </summary>
    public void a(Bitmap picture)
    {
        if (this.gza == null || picture == null)
        {
            return;
        }
        lock (DrawLock)
        {
            using (Graphics graphics = Graphics.FromImage(this.gza))
            {
                graphics.DrawImageUnscaled(picture, 0, 0);
            }
        }
        this.OnChanged();
        this.Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        lock (DrawLock)
        {
            if (this.gza != null)
            {
                e.Graphics.DrawImageUnscaled(this.gza, 0, 0);
            }
        }
        base.OnPaint(e);
    }
}
