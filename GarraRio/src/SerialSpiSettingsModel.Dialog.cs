using System.Windows.Forms;

/// <summary>
/// The settings and dialog of the SPI settings model, and what the dialog asks of it.
/// </summary>
internal partial class SerialSpiSettingsModel
{
    private SpiDecoderSettings m_model;
    private SpiSettingsDialog m_controller;

    public void UpdateDialog()
    {
        RefreshDialog();
    }

    /// <summary>
    /// Stores the dialog's values in the settings when they are all usable.
    /// </summary>
    public bool Apply()
    {
        if (!IsValid)
            return false;
        SaveToSettings();
        return true;
    }

    public void Revert()
    {
        RestoreState();
    }

    public void ShowHelp()
    {
        HelpService.ShowHelp(HelpNavigator.Topic, "SerialDecodingSPI.htm");
    }
}
