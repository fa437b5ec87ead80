/*
 * Builds the SPI settings row and keeps it in step with its presenter, m_smartView. Combo box
 * choices reach the presenter only on committed selections. The text boxes report through
 * TextChanged handlers, which RefreshControls detaches, together with the select check box
 * handler, while it writes the presenter's values back.
 */
using System;
using System.Windows.Forms;

internal partial class SerialSpiPanel
{
    private SpiSettingsDialog m_dialog;
    private Label titleLabel;
    private Label statusLabel;
    private TextBox clockTextBox;
    private TextBox channelTextBox;
    private TextBox selectTextBox;
    private ComboBox sourceComboBox;
    private ComboBox dataComboBox;
    private Button applyButton;
    private Button advancedButton;

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        titleLabel = new Label();
        statusLabel = new Label();
        clockTextBox = new TextBox();
        clockTextBox.Name = "clockTextBox";
        channelTextBox = new TextBox();
        selectTextBox = new TextBox();
        sourceComboBox = new ComboBox();
        dataComboBox = new ComboBox();
        applyButton = new Button();
        advancedButton = new Button();
        selectCheckBox = new VisualCheckBox();
        autoDetectCheckBox = new VisualCheckBox();
        secondaryCheckBox = new VisualCheckBox();
        errorProvider = new ErrorProvider(components);
        warningProvider = new ErrorProvider(components);
        titleLabel.AutoSize = true;
        statusLabel.AutoSize = true;
        sourceComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        dataComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        applyButton.Text = "OK";
        applyButton.AutoSize = true;
        advancedButton.Text = "...";
        advancedButton.AutoSize = true;
        sourceComboBox.SelectionChangeCommitted += delegate { m_smartView.SetSelectedItem(sourceComboBox.SelectedItem); };
        dataComboBox.SelectionChangeCommitted += delegate { m_smartView.SetDataSource(dataComboBox.SelectedItem); };
        selectCheckBox.AddCheckedChangedHandler(selectCheckBox_CheckedChanged);
        autoDetectCheckBox.AddCheckedChangedHandler(autoDetectCheckBox_CheckedChanged);
        secondaryCheckBox.AddCheckedChangedHandler(secondaryCheckBox_CheckedChanged);
        applyButton.Click += applyButton_Click;
        advancedButton.Click += advancedButton_Click;
        AttachTextHandlers();
        FlowLayoutPanel layout = new FlowLayoutPanel();
        layout.Dock = DockStyle.Fill;
        layout.Controls.AddRange(new Control[] { titleLabel, channelTextBox, new Label { Text = "Clock", AutoSize = true }, clockTextBox, sourceComboBox, selectCheckBox, new Label { Text = "Chip select", AutoSize = true }, selectTextBox, dataComboBox, autoDetectCheckBox, secondaryCheckBox, applyButton, advancedButton, statusLabel });
        Controls.Add(layout);
        AutoSize = true;
    }

    private void AttachTextHandlers()
    {
        clockTextBox.TextChanged += clockTextBox_TextChanged;
        channelTextBox.TextChanged += channelTextBox_TextChanged;
        selectTextBox.TextChanged += selectTextBox_TextChanged;
    }

    /// <summary>
    /// Removes exactly what AttachTextHandlers adds, so the two calls must stay paired.
    /// </summary>
    private void DetachTextHandlers()
    {
        clockTextBox.TextChanged -= clockTextBox_TextChanged;
        channelTextBox.TextChanged -= channelTextBox_TextChanged;
        selectTextBox.TextChanged -= selectTextBox_TextChanged;
    }

    /// <summary>
    /// Shows the presenter's values; the text handlers are detached meanwhile, so the shown values
    /// are not taken as edits.
    /// </summary>
    public void RefreshControls()
    {
        DetachTextHandlers();
        selectCheckBox.RemoveCheckedChangedHandler(selectCheckBox_CheckedChanged);
        UpdateEnabledStates();
        clockTextBox.Text = m_smartView.ClockChannel == null ? string.Empty : m_smartView.ClockChannel.ToString();
        if (m_smartView.ClockChannel != null)
            UpdateChannelText();
        UpdateSelectCheckBox();
        // The chip-select text is refreshed unless select is checked with no channel chosen.
        if (!selectCheckBox.Checked || m_smartView.SelectChannel != null)
            UpdateSelectText();
        UpdateFlagCheckBoxes();
        UpdateControls();
        selectCheckBox.AddCheckedChangedHandler(selectCheckBox_CheckedChanged);
        AttachTextHandlers();
    }

    /// <summary>
    /// Lists the window's channels for the clock and chip select choices.
    /// </summary>
    public void UpdateControls()
    {
        UpdateTitle();
        System.Collections.Generic.List<Channel2> channels = m_smartView.Settings == null ? null : m_smartView.Settings.Store.mbv();
        // Both lists are cleared first, so with no settings they end up empty.
        sourceComboBox.Items.Clear();
        dataComboBox.Items.Clear();
        if (channels == null)
            return;
        foreach (Channel2 channel in channels)
        {
            sourceComboBox.Items.Add(channel);
            dataComboBox.Items.Add(channel);
        }
        // Done after filling, since an item can only be selected once it is in the list.
        sourceComboBox.SelectedItem = m_smartView.ClockChannel;
        dataComboBox.SelectedItem = m_smartView.SelectChannel;
    }
}
