using System;
using System.ComponentModel;
using System.Windows.Forms;

/// <summary>
/// SerialSpiPanel
/// </summary>
/// <seealso cref="System.Windows.Forms.UserControl" />
internal partial class SerialSpiPanel
    : UserControl
{
    #region Variables

    private readonly SerialSpiPresenter m_smartView;
    private IContainer components;
    private VisualCheckBox selectCheckBox;
    private VisualCheckBox autoDetectCheckBox;
    private VisualCheckBox secondaryCheckBox;
    private ErrorProvider errorProvider;
    private ErrorProvider warningProvider;

    #endregion

    #region Constructors & Destructor

    /// <summary>
    /// Initializes a new instance of the SerialSpiPanel class.
    /// </summary>
    /// <param name="smartView">The owning presenter.</param>
    public SerialSpiPanel(SerialSpiPresenter smartView)
    {
        m_smartView = smartView;
        this.InitializeComponent();
        this.UpdateTitle();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Sets the advanced settings dialog.
    /// </summary>
    /// <param name="dialog">The dialog.</param>
    public void SetDialog(SpiSettingsDialog dialog)
    {
        m_dialog = dialog;
    }

    /// <summary>
    /// Shows a status text and clears the errors.
    /// </summary>
    /// <param name="text">The text.</param>
    public void SetDisplayText(string text)
    {
        statusLabel.Text = text;
        this.ClearErrors();
    }

    #endregion

    #region Event handlers

    private void clockTextBox_TextChanged(object sender, EventArgs e)
    {
        m_smartView.SetClockSourceText(clockTextBox.Text);
    }

    private void channelTextBox_TextChanged(object sender, EventArgs e)
    {
        m_smartView.SetChannelText(channelTextBox.Text);
    }

    private void selectCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        m_smartView.SetEnabledFlag(selectCheckBox.Checked);
    }

    private void selectTextBox_TextChanged(object sender, EventArgs e)
    {
        m_smartView.SetSelectSourceText(selectTextBox.Text);
    }

    private void autoDetectCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        m_smartView.SetAutoDetectFlag(autoDetectCheckBox.Checked);
    }

    private void secondaryCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        m_smartView.SetSecondaryFlag(secondaryCheckBox.Checked);
    }

    private void applyButton_Click(object sender, EventArgs e)
    {
        m_smartView.ClockPending = true;
        m_smartView.ApplySettings();
    }

    private void advancedButton_Click(object sender, EventArgs e)
    {
        m_dialog.RefreshView();
        m_dialog.ShowDialog(this);
    }

    #endregion

    #region Private methods

    private void UpdateTitle()
    {
        titleLabel.Text = m_smartView.DeviceName;
    }

    private void UpdateChannelText()
    {
        if (channelTextBox.Enabled)
        {
            channelTextBox.Text = m_smartView.ClockChannel.ToString();
            return;
        }
        channelTextBox.Text = string.Empty;
    }

    private void UpdateSelectCheckBox()
    {
        selectCheckBox.Checked = m_smartView.EnabledFlag;
    }

    private void UpdateSelectText()
    {
        if (!selectCheckBox.Checked)
        {
            selectTextBox.Enabled = false;
            selectTextBox.Text = string.Empty;
            return;
        }

        bool enabled = true;
        if (m_smartView.Settings != null && m_smartView.SelectChannel != null && m_smartView.SelectChannel.DataSource is DataSourceModel)
        {
            enabled = false;
        }

        selectTextBox.Enabled = enabled;
        if (selectTextBox.Enabled)
        {
            selectTextBox.Text = m_smartView.SelectChannel.ToString();
            return;
        }
        selectTextBox.Text = string.Empty;
    }

    private void UpdateFlagCheckBoxes()
    {
        autoDetectCheckBox.Checked = m_smartView.AutoDetect;
        secondaryCheckBox.Checked = m_smartView.Secondary;
    }

    private void ClearErrors()
    {
        errorProvider.SetError(sourceComboBox, string.Empty);
        warningProvider.SetError(sourceComboBox, string.Empty);
        errorProvider.SetError(clockTextBox, string.Empty);
        warningProvider.SetError(clockTextBox, string.Empty);
        errorProvider.SetError(channelTextBox, string.Empty);
        warningProvider.SetError(channelTextBox, string.Empty);
        errorProvider.SetError(dataComboBox, string.Empty);
        warningProvider.SetError(dataComboBox, string.Empty);
        errorProvider.SetError(selectTextBox, string.Empty);
        warningProvider.SetError(selectTextBox, string.Empty);
    }

    private void UpdateEnabledStates()
    {
        bool clockEnabled = true;
        if (m_smartView.Settings != null && m_smartView.ClockChannel != null && m_smartView.ClockChannel.DataSource is DataSourceModel)
        {
            clockEnabled = false;
        }

        bool channelEnabled = true;
        if (m_smartView.Settings != null && m_smartView.Channel != null && m_smartView.Channel.DataSource is DataSourceModel)
        {
            channelEnabled = false;
        }

        bool selectEnabled = true;
        if (m_smartView.Settings != null && m_smartView.SelectChannel != null && m_smartView.SelectChannel.DataSource is DataSourceModel)
        {
            selectEnabled = false;
        }

        clockTextBox.Enabled = clockEnabled;
        channelTextBox.Enabled = channelEnabled;
        selectTextBox.Enabled = selectEnabled;
    }

    #endregion
}
