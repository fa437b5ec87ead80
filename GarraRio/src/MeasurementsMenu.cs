/*
 * Builds a drop-down whose items pass their clicks to a MeasurementsMenuPresenter. The presenter
 * then drives the menu back through the IMeasurementsView2 methods to enable, show, check and fill
 * its items. The selected view is cached in model and handed to the presenter both when SetModel
 * is called and each time the drop-down opens, so item states are worked out again just before the
 * user sees them. The font-size submenu is rebuilt from scratch on every PopulateFontSizes call.
 */
using System.Windows.Forms;

/// <summary>
/// The Measurements menu (IMeasurementsView2): add, edit, delete, font size and automatic column
/// width for the measurements of the selected view, through a MeasurementsMenuPresenter.
/// </summary>
internal class MeasurementsMenu : ToolStripMenuItem, IMeasurementsView2
{
    private readonly ToolStripMenuItem add = new ToolStripMenuItem("Add Measurement");
    private readonly ToolStripMenuItem edit = new ToolStripMenuItem("Edit Measurement");
    private readonly ToolStripMenuItem delete = new ToolStripMenuItem("Delete Measurement");
    private readonly ToolStripMenuItem fontSizes = new ToolStripMenuItem("Font Size");
    private readonly ToolStripMenuItem autoWidth = new ToolStripMenuItem("Auto Column Width");
    private readonly MeasurementsMenuPresenter presenter;
    private object model;

    public MeasurementsMenu() : base("Measurements")
    {
        // A separator splits the three edit commands from the two display options.
        DropDownItems.AddRange(new ToolStripItem[] { add, edit, delete, new ToolStripSeparator(), fontSizes, autoWidth });
        // Built with this view, so the presenter can call back into the Enable, Populate and Set
        // methods below.
        presenter = new MeasurementsMenuPresenter(this);
        add.Click += (s, e) => presenter.AddMeasurement();
        edit.Click += (s, e) => presenter.EditMeasurement();
        delete.Click += (s, e) => presenter.RemoveMeasurement();
        // Sends the opposite of the current tick, so a checked item asks the presenter to turn
        // auto width off. The tick itself changes only when the presenter calls
        // SetAutoWidthToggle.
        autoWidth.Click += (s, e) => presenter.SetColumnWidthAuto(!autoWidth.Checked);
        // Re-sends the cached model so the enabled items match the current selection whenever the
        // menu opens.
        DropDownOpening += (s, e) => presenter.SetModel(model);
    }

    /// <summary>Shows the measurements of the selected view (a GraphView2; anything else: none).</summary>
    public void SetModel(object selectedView)
    {
        model = selectedView;
        presenter.SetModel(model);
    }

    public void PopulateFontSizes(float[] sizes, int selectedIndex)
    {
        fontSizes.DropDownItems.Clear();
        for (int i = 0; i < sizes.Length; i++)
        {
            // Each lambda captures its own copy of the index. A C# for-loop variable is shared by
            // all iterations, so every item would otherwise report sizes.Length.
            int index = i;
            // Only the item at selectedIndex is ticked. With sizes {8, 10, 12} and index 1, "10"
            // is ticked; an index outside the array ticks none.
            ToolStripMenuItem item = new ToolStripMenuItem(sizes[i].ToString()) { Checked = i == selectedIndex };
            item.Click += (s, e) => presenter.SetFontSizeIndex(index);
            fontSizes.DropDownItems.Add(item);
        }
    }

    public void SetAutoWidthToggle(bool auto)
    {
        autoWidth.Checked = auto;
    }

    public void EnableMenu(bool enabled, bool visible)
    {
        Enabled = enabled;
        Visible = visible;
    }

    public void EnableAdd(bool enabled)
    {
        add.Enabled = enabled;
    }

    public void EnableEdit(bool enabled)
    {
        edit.Enabled = enabled;
    }

    public void EnableDelete(bool enabled)
    {
        delete.Enabled = enabled;
    }

    public void EnableFontSizes(bool enabled)
    {
        fontSizes.Enabled = enabled;
    }

    public void EnableAutoWidth(bool enabled)
    {
        autoWidth.Enabled = enabled;
    }
}
