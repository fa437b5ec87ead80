/*
 * Edits UART decoding settings held by UartSettings. The Populate methods fill the idle state,
 * baud rate, parity, data bit and bit order lists and select the current values. OK closes only
 * when UartSettings.Apply succeeds, otherwise leaving the dialog open with an error icon beside
 * the OK button. Cancel reverts the settings and closes.
 */
using Velbebex.GarraRio.Properties;
using Velbebex.GarraRio.SerialDecoding;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

internal partial class UartSettingsDialog : DialogBase
{
    private void ControlBox_HelpClick(object sender, EventArgs e)
    {
        UartSettings.ShowHelp();
    }

    private void BtnOKClick(object sender, EventArgs e)
    {
        SetError("");
        // Clearing DialogResult keeps the dialog open after a failed Apply, so it closes only
        // through the explicit Close call.
        base.DialogResult = DialogResult.None;
        if (!UartSettings.Apply())
            SetError(Resources.SERIALSETTINGSWRONGVALUES_Label);
        else
            Close();
    }

    private void cmdCancel_Click(object sender, EventArgs e)
    {
        // Reverts before closing, and clears the error text so it does not stay on the button.
        UartSettings.Revert();
        base.DialogResult = DialogResult.None;
        SetError("");
        Close();
    }

    private void PopulateIdleState()
    {
        // Lower voltage is listed before higher voltage. Both texts come from IdleStateTypes, the
        // same map used to look up the current value, so SelectItem can match by text.
        List<string> comboBoxTexts = new List<string>();
        comboBoxTexts.Add(UartSettings.IdleStateTypes
            .GetResourceString(SerialUARTIdleState.LowerVoltage));
        comboBoxTexts.Add(UartSettings.IdleStateTypes
            .GetResourceString(SerialUARTIdleState.HigherVoltage));
        if (comboBoxTexts.Count > 0)
            UartIdleStateList.SetItems(comboBoxTexts);
        if (UartIdleStateList.HasItems())
            UartIdleStateList.SelectItem(UartSettings.IdleStateTypes
                .GetResourceString(UartSettings.IdleState));
        else
            UartIdleStateList.SelectText(UartSettings.IdleStateTypes
                .GetResourceString(UartSettings.IdleState));
    }

    private void PopulateBaudRate()
    {
        List<int> list = UartSettings.BaudRates;
        // Null or empty BaudRates leave the list unchanged; if it then has no items, the current
        // rate is typed in as text, so 9600 would show as "9600".
        if (list != null && list.Count > 0)
            UartBaudRateList.SetItems(list);
        if (UartBaudRateList.HasItems())
            UartBaudRateList.SelectItem(UartSettings.BaudRate);
        else
            UartBaudRateList.SelectText(UartSettings.BaudRate.ToString());
    }

    private void PopulateParity1Definition()
    {
        List<string> comboBoxTexts = new List<string>();
        // Five parity choices in a fixed order: none, even, odd, mark and space.
        comboBoxTexts.Add(UartSettings.ParityOptions
            .GetResourceString(SerialUARTParityDefinition.None));
        comboBoxTexts.Add(UartSettings.ParityOptions
            .GetResourceString(SerialUARTParityDefinition.EvenParity));
        comboBoxTexts.Add(UartSettings.ParityOptions
            .GetResourceString(SerialUARTParityDefinition.OddParity));
        comboBoxTexts.Add(UartSettings.ParityOptions
            .GetResourceString(SerialUARTParityDefinition.MarkParity));
        comboBoxTexts.Add(UartSettings.ParityOptions
            .GetResourceString(SerialUARTParityDefinition.SpaceParity));
        if (comboBoxTexts.Count > 0)
            UartParityList.SetItems(comboBoxTexts);
        if (UartParityList.HasItems())
            UartParityList.SelectItem(UartSettings.ParityOptions
                .GetResourceString(UartSettings.ParityDefinition));
        else
            UartParityList.SelectText(UartSettings.ParityOptions
                .GetResourceString(UartSettings.ParityDefinition));
    }

    private void PopulateDataBits()
    {
        List<int> list = UartSettings.DataBitOptions;
        // Same fallback as the baud rate list: with no options, the current data bit count is
        // shown as text.
        if (list != null && list.Count > 0)
            UartDataBitList.SetItems(list);
        if (UartDataBitList.HasItems())
            UartDataBitList.SelectItem(UartSettings.DataBits);
        else
            UartDataBitList.SelectText(UartSettings.DataBits.ToString());
    }

    private void PopulateBitOrder()
    {
        // LSB comes first, then MSB. The current value is selected by its BitOrderOptions text, or
        // written as text when the list is empty.
        List<string> comboBoxTexts = new List<string>();
        comboBoxTexts.Add(UartSettings.BitOrderOptions
            .GetResourceString(SerialBitOrdering.LSB));
        comboBoxTexts.Add(UartSettings.BitOrderOptions
            .GetResourceString(SerialBitOrdering.MSB));
        if (comboBoxTexts.Count > 0)
            UartBitOrderList.SetItems(comboBoxTexts);
        if (UartBitOrderList.HasItems())
            UartBitOrderList.SelectItem(UartSettings.BitOrderOptions
                .GetResourceString(UartSettings.BitOrder));
        else
            UartBitOrderList.SelectText(UartSettings.BitOrderOptions
                .GetResourceString(UartSettings.BitOrder));
    }

    private void SetError(string errorStr)
    {
        // An empty string removes the icon, which sits to the left of the OK button.
        UartErrorHighlighter.SetError(base.GetOkButton(), errorStr);
        UartErrorHighlighter
            .SetIconAlignment(base.GetOkButton(), ErrorIconAlignment.MiddleLeft);
    }
}
