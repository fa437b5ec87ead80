using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// AxisLayout's construction and the standard label size its heights and axis widths follow.
/// </summary>
internal partial class AxisLayout
{
    public AxisLayout(AppearanceProxy appearance, GraphRenderOptions renderOptions, System.Collections.Generic.Dictionary<System.Guid, Series> axisTable, bool axesVisible)
    {
        this.appearance = appearance;
        this.renderOptions = renderOptions;
        this.axesVisible = axesVisible;
        leftSide = new LayoutSide(AxisSide.Left, this, axisTable, true);
        rightSide = new LayoutSide(AxisSide.Right, this, axisTable, true);
        xAxisRow = new AxisRowRenderer();
    }

    private readonly AxisRowRenderer xAxisRow;

    public AxisRowRenderer XAxisRow()
    {
        return xAxisRow;
    }

    /// <summary>
    /// After the sides are placed the time row spans the plot width.
    /// </summary>
    public void CompleteLayout()
    {
        xAxisRow.View().Transform().SetPixelSize(PlotArea().Width);
    }

    /// <summary>
    /// The size of a widest usual axis label in the default font.
    /// </summary>
    public SizeF StandardLabelSize()
    {
        return TextRenderer.MeasureText("-000.00", Control.DefaultFont);
    }
}
