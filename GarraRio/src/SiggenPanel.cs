/*
 * Builds the signal generator's controls into the public State and stacks them top to bottom: the
 * on check, the wave-type choice, captioned frequency, amplitude and offset numerics, and the
 * import button. The panel only creates and arranges these controls. Filling and reading them goes
 * through State.
 */
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The signal generator's pop-up panel: its controls make up the SignalGenState a SiggenPresenter fills.
/// </summary>
internal class SiggenPanel : FlowLayoutPanel, IPopUpHost
{
    public readonly SignalGenState State = new SignalGenState();

    public SiggenPanel()
    {
        FlowDirection = FlowDirection.TopDown;
        Size = new Size(170, 280);
        State.SiggenOnMenu = new VisualCheckBox { Text = "On" };
        State.WaveTypeMenu = new SignalGenState.ChoiceMenu { DropDownStyle = ComboBoxStyle.DropDownList };
        // Frequency runs from 0 to 1,000,000 Hz with no decimals and starts at 1000.
        State.FrequencyMenu = new NumericUpDown { Maximum = 1000000, Value = 1000 };
        State.AmplitudeMenu = new NumericUpDown { Maximum = 2, DecimalPlaces = 2, Increment = 0.1m, Value = 1 };
        State.OffsetMenu = new NumericUpDown { Minimum = -2, Maximum = 2, DecimalPlaces = 2, Increment = 0.1m };
        State.ImportMenu = new Button { Text = "Import...", AutoSize = true };
        // The wave-type menu is a ToolStrip item, so it needs a ToolStrip to appear in the flow.
        // Dock None keeps the strip in the flow rather than pinned to an edge.
        ToolStrip waveTypes = new ToolStrip(State.WaveTypeMenu) { Dock = DockStyle.None, GripStyle = ToolStripGripStyle.Hidden };
        Controls.AddRange(new Control[] { State.SiggenOnMenu, waveTypes, new Label { Text = "Frequency (Hz)", AutoSize = true }, State.FrequencyMenu,
            new Label { Text = "Amplitude (V)", AutoSize = true }, State.AmplitudeMenu, new Label { Text = "Offset (V)", AutoSize = true }, State.OffsetMenu, State.ImportMenu });
    }
}
