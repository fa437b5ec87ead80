/*
 * ChartClickHandler turns a click into a state change: ToggleItemAt looks up the item under the
 * point, flips its checked state if it is a ToggleItem, then lays out and repaints the graph
 * view's owner. Clicks that hit nothing, or hit another kind of item, change nothing.
 * PropertiesBoxBase is an empty, zero-size base control without autoscaling that disposes its
 * component container.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Toggles chart items that are clicked.
/// </summary>
internal class ChartClickHandler : ChartBase
{
    private readonly AxisSet _axes;
    private readonly AxisDirection _direction;
    private readonly GraphView _graphView;

    /// <summary>
    /// This chart registers no clickable items, so no point holds one.
    /// </summary>
    private object ItemAt(Point point)
    {
        return null;
    }

    public void ToggleItemAt(Point point)
    {
        object item = ItemAt(point);
        if (item == null)
        {
            return;
        }

        ToggleItem toggleItem = item as ToggleItem;
        if (toggleItem != null)
        {
            toggleItem.SetChecked(!toggleItem.IsChecked());
            // Layout is redone before Invalidate so the repaint uses sizes recomputed for the new
            // checked state.
            _graphView.GetOwner().PerformLayout();
            _graphView.GetOwner().Invalidate();
        }
    }
}

internal class PropertiesBoxBase : UserControl
{
    private IContainer components;

    public PropertiesBoxBase()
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

    /// <summary>
    /// Zero size means derived boxes set their own size.
    /// </summary>
    private void InitializeComponent()
    {
        this.SuspendLayout();
        this.AutoScaleMode = AutoScaleMode.None;
        this.Name = "PropertiesBox";
        this.Size = new Size(0, 0);
        this.ResumeLayout(false);
    }
}
