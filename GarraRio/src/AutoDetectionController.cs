/*
 * Builds the LIN settings panel, which shows a decoder channel's settings and passes the user's
 * edits to the auto-detection view model. Refresh copies the channel's checksum, idle state, bit
 * order, bit rate and threshold into the controls. Each control's change handler then sends its
 * new value to the model, and the detect button calls the model's Start. Start and Stop disable
 * and enable the detect button around a run, Reset reloads the settings and enables it again, and
 * Shutdown disposes the panel.
 */
using System;
using System.Windows.Forms;
using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// The LIN settings panel: bit rate and threshold, checksum, idle state and bit order lists, a
/// detect button and the status line the view model's status presenter writes to.
/// </summary>
internal class AutoDetectionController : UserControl {
    private readonly LinDecoderChannel settings;
    private readonly AutoDetectionViewModel model;
    private readonly Label statusView = new Label();
    private readonly OptionComboBox checksumList = new OptionComboBox();
    private readonly OptionComboBox idleStateList = new OptionComboBox();
    private readonly OptionComboBox bitOrderList = new OptionComboBox();
    private readonly Button detectButton = new Button();
    private readonly TextBox bitRateBox = new TextBox();
    private readonly TextBox thresholdBox = new TextBox();

    public AutoDetectionController(LinDecoderChannel settings, AutoDetectionViewModel model) {
        this.settings = settings;
        this.model = model;
        statusView.AutoSize = true;
        detectButton.Text = Velbebex.GarraRio.Properties.Resources.AutoDetecting;
        detectButton.AutoSize = true;
        checksumList.SetItems(new System.Collections.Generic.List<SerialLINChecksum> { SerialLINChecksum.Classic, SerialLINChecksum.Enhanced });
        idleStateList.SetItems(new System.Collections.Generic.List<SerialLINIdleState> { SerialLINIdleState.LowerVoltage, SerialLINIdleState.HigherVoltage });
        bitOrderList.SetItems(new System.Collections.Generic.List<SerialBitOrdering> { SerialBitOrdering.LSB, SerialBitOrdering.MSB });
        // Refresh runs before the change handlers are attached, so loading the settings does not
        // send them back to the model.
        Refresh();
        // The casts hold because each list is filled only with values of its own enum type.
        checksumList.AddValueChangedHandler(delegate { model.Checksum = (SerialLINChecksum)checksumList.SelectedItem; });
        idleStateList.AddValueChangedHandler(delegate { model.IdleState = (SerialLINIdleState)idleStateList.SelectedItem; });
        bitOrderList.AddValueChangedHandler(delegate { model.BitOrdering = (SerialBitOrdering)bitOrderList.SelectedItem; });
        detectButton.Click += delegate { model.Start(); };
        // The model receives the raw text on every keystroke, including partial or empty entries.
        bitRateBox.TextChanged += delegate { model.SetBitRate(bitRateBox.Text); };
        thresholdBox.TextChanged += delegate { model.SetThreshold(thresholdBox.Text); };
        FlowLayoutPanel layout = new FlowLayoutPanel();
        layout.Dock = DockStyle.Fill;
        layout.Controls.AddRange(new Control[] { new Label { Text = "Bit rate", AutoSize = true }, bitRateBox, new Label { Text = "Threshold (V)", AutoSize = true }, thresholdBox, checksumList, idleStateList, bitOrderList, detectButton, statusView });
        Controls.Add(layout);
        AutoSize = true;
    }

    /// <summary>The line the status presenter writes to.</summary>
    public Label StatusView {
        get { return statusView; }
    }

    /// <summary>Shows the settings' values.</summary>
    public override void Refresh() {
        checksumList.SelectItem(settings.Checksum);
        idleStateList.SelectItem(settings.IdleState);
        bitOrderList.SelectItem(settings.BitOrdering);
        bitRateBox.Text = settings.BitRate.ToString();
        thresholdBox.Text = settings.Threshold.ToString();
        base.Refresh();
    }

    public void Reset() {
        Refresh();
        detectButton.Enabled = true;
    }

    public void Start() {
        detectButton.Enabled = false;
    }

    public void Stop() {
        detectButton.Enabled = true;
    }

    /// <summary>
    /// After Shutdown the panel is disposed and must not be used again.
    /// </summary>
    public void Shutdown() {
        Dispose();
    }
}
