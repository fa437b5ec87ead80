/*
 * Windows Forms control that paints a plot surface itself. RecreateBuffer passes the control's
 * size and a Graphics to a(), and ReleaseBuffer disposes and clears gza. Initialise stores the
 * drawing factory and calls RecreateBuffer. Later resizes call it again, except while the parent
 * form is minimized, in design mode, or before a factory is set. Hit tests go to the element
 * collection inherited from PlotSurfaceBase.
 */
using Velbebex.GarraRio;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

internal partial class PlotControl : PlotSurfaceBase, IPointSelectable
{
    /// <summary>
    /// Handlers are added and removed under a lock on this instance.
    /// </summary>
    private EventHandler changed;
    private System.ComponentModel.IContainer components;

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddChanged(EventHandler handler)
    {
        this.changed += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveChanged(EventHandler handler)
    {
        this.changed -= handler;
    }

    public PlotControl()
    {
        this.InitializeComponent();
        // UserPaint with AllPaintingInWmPaint makes the control do all its painting in WM_PAINT
        // with no separate background erase, and Opaque skips painting the background.
        base.SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);
        base.SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
        base.SetStyle(System.Windows.Forms.ControlStyles.Opaque, true);
        // A resize doesn't invalidate the whole control on its own; OnResize handles resizes.
        base.SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, false);
    }

    public virtual void Initialise(DrawingFactory drawingFactory)
    {
        // The factory must be set before RecreateBuffer runs; until then OnResize skips
        // rebuilding.
        this.gzb = drawingFactory;
        this.RecreateBuffer();
    }

    protected override void OnResize(EventArgs e)
    {
        // Returning early while minimized also skips base.OnResize, so Resize handlers aren't
        // raised then.
        if ((base.ParentForm != null) && (base.ParentForm.WindowState == System.Windows.Forms.FormWindowState.Minimized))
        {
            return;
        }
        if (!base.DesignMode && (this.gzb != null))
        {
            this.RecreateBuffer();
        }
        base.OnResize(e);
    }

    private void RecreateBuffer()
    {
        // The using block disposes the Graphics whichever way the block is left.
        using (Graphics graphics = base.CreateGraphics())
        {
            Size size = base.Size;
            // A control 0 pixels wide or tall, such as 0 by 120, releases the buffer instead of
            // building one.
            if (((size.Width < 1) || (size.Height < 1)))
            {
                this.ReleaseBuffer();
                return;
            }
            this.a(size, graphics);
        }
    }

    private void ReleaseBuffer()
    {
        IDisposable disposable = this.gza as IDisposable;
        if (disposable != null)
        {
            disposable.Dispose();
        }
        // Cleared after disposal so that a later release doesn't dispose the same object again.
        this.gza = null;
    }

    private void OnChanged()
    {
        if (this.changed != null)
        {
            this.changed(this, EventArgs.Empty);
        }
    }

    public void SelectObjectsAtPoint(PointF point, ISelectionAccumulator accumulator)
    {
        this.Elements.HitTest(point, accumulator);
    }

    protected override void Dispose(bool disposing)
    {
        // components is disposed only for an explicit Dispose, not during finalization.
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.components = new Container();
        this.AutoScaleMode = AutoScaleMode.None;
    }
}
