using System.Windows.Forms;

/// <summary>
/// A tool strip item hosting a control. Mono's ToolStripControlHost disposes its control when it is
/// finalized too, on the finalizer thread, where no control may be touched: the control's double
/// buffer, already queued for finalizing, is then finalized after its dispose and throws. This
/// host disposes its control only on an explicit Dispose.
/// </summary>
internal class ControlHostItem : ToolStripControlHost
{
    public ControlHostItem(Control control)
        : base(control)
    {
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
            base.Dispose(disposing);
    }
}
