/*
 * Designer-built user control with no behaviour of its own. The constructor builds its child
 * controls, and Dispose releases the designer's component container.
 */
using System.ComponentModel;
using System.Windows.Forms;

internal partial class PwmPanel : UserControl
{
    private IContainer components = null;

    public PwmPanel()
    {
        this.InitializeComponent();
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
