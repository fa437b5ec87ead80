using System.Drawing;
using System.Windows.Forms;

using Velbebex.Common.DalDefinitions;

/// <summary>
/// Makes the labels of one axis, sized by the axis font.
/// </summary>
internal class AxisLabelFactory
{
    private readonly bool vertical;
    private readonly Font font;

    public AxisLabelFactory(AxisDirection direction, Font font)
    {
        vertical = direction == AxisDirection.Vertical;
        this.font = font;
    }

    public AxisLabel Create(string text, float posOnAxis)
    {
        return new AxisLabel(text, posOnAxis, TextRenderer.MeasureText(text, font), vertical, false);
    }

    /// <summary>
    /// The unit label: the unit followed by the coupling text, if any.
    /// </summary>
    public AxisLabel CreateInfoInstance(string unit, string extraText, LabelStyle view, float posOnAxis, Coupling coupling)
    {
        string text = extraText.Length == 0 ? unit : unit + " " + extraText;
        return new AxisLabel(text, posOnAxis, TextRenderer.MeasureText(text, font), vertical, true);
    }
}
