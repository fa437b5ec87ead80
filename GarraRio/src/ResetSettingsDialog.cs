/*
 * Confirms or reverts the channel settings held by ChannelSettingsHelper. OK applies them and
 * closes only on success, otherwise showing an error icon beside the OK button. Reset reverts the
 * settings and closes.
 */
using Velbebex.GarraRio.Properties;
using System;
using System.Windows.Forms;

internal partial class ResetSettingsDialog : DialogBase
{
    private void ControlBox_HelpClick(object sender, EventArgs e)
    {
        ChannelSettingsHelper.ShowHelp();
    }

    private void BtnOKClick(object sender, EventArgs e)
    {
        SetError("");
        // With DialogResult cleared, the dialog stays open after a failed Apply and closes only
        // through the explicit Close call.
        base.DialogResult = DialogResult.None;
        if (ChannelSettingsHelper.Apply())
            Close();
        else
            SetError(Resources.SERIALSETTINGSWRONGVALUES_Label);
    }

    private void ResetButton_Click(object sender, EventArgs e)
    {
        ChannelSettingsHelper.Revert();
        base.DialogResult = DialogResult.None;
        SetError("");
        Close();
    }

    private void SetError(string errorStr)
    {
        ErrorHighlighter.SetError(base.GetOkButton(), errorStr);
        ErrorHighlighter.SetIconAlignment(base.GetOkButton(), ErrorIconAlignment.MiddleLeft);
    }
}
