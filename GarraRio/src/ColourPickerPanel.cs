/*
 * Shows a colour as three 0–255 track bars for red, green and blue above a swatch panel, and
 * raises ColourChanged when a slider moves. Every slider change repaints the swatch, and the
 * setting flag lets SetColour move all three sliders without raising the event.
 */
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Picks a colour with red, green and blue sliders over a swatch of the colour.
/// </summary>
internal class ColourPickerPanel : UserControl
{
    private readonly TrackBar[] sliders = new TrackBar[3];
    private readonly Panel swatch = new Panel();
    /// <summary>
    /// True only while SetColour writes the sliders, so OnSliderChanged does not raise
    /// ColourChanged for those programmatic changes.
    /// </summary>
    private bool setting;

    public event ValueChangedHandler<Color> ColourChanged;

    public ColourPickerPanel()
    {
        FlowLayoutPanel layout = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
        swatch.Size = new Size(200, 60);
        swatch.BorderStyle = BorderStyle.FixedSingle;
        layout.Controls.Add(swatch);
        for (int i = 0; i < sliders.Length; i++)
        {
            sliders[i] = new TrackBar { Maximum = 255, TickFrequency = 32, Width = 200 };
            sliders[i].ValueChanged += delegate { OnSliderChanged(); };
            layout.Controls.Add(sliders[i]);
        }
        Controls.Add(layout);
    }

    public Color Colour()
    {
        return Color.FromArgb(sliders[0].Value, sliders[1].Value, sliders[2].Value);
    }

    /// <summary>
    /// Shows the colour without raising ColourChanged.
    /// </summary>
    public void SetColour(Color colour)
    {
        setting = true;
        sliders[0].Value = colour.R;
        sliders[1].Value = colour.G;
        sliders[2].Value = colour.B;
        setting = false;
        // Repainted here too, because a slider whose value already equals the new component raises
        // no ValueChanged.
        swatch.BackColor = Colour();
    }

    private void OnSliderChanged()
    {
        swatch.BackColor = Colour();
        if (!setting && ColourChanged != null)
        {
            ColourChanged(Colour());
        }
    }
}
