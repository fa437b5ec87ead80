/*
 * Edits SPI decoding settings held by SpiSettings. The Populate methods fill the sampling edge,
 * chip select, word size and bit order lists from SpiSettings and select its current values, and
 * picking a word size writes it back at once. OK calls SpiSettings.Apply and closes only if it
 * succeeds, otherwise showing an error icon beside the OK button. Cancel reverts the settings and
 * closes, and each attempt first clears the error text.
 */
using Velbebex.GarraRio.Properties;
using Velbebex.GarraRio.SerialDecoding;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

internal partial class SpiSettingsDialog : DialogBase
{
    private void tbChannel_KeyPress(object sender, KeyPressEventArgs e)
    {
        // Tests the single typed character, so any key that is not a decimal digit, control keys
        // included, is swallowed.
        if (!Regex.IsMatch(e.KeyChar.ToString(), "\\d+"))
            e.Handled = true;
    }

    private void SpiValueList_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Takes effect on SpiSettings as soon as the selection changes, not when OK is pressed.
        SpiSettings.SetWordLength(SpiValueList.GetSelectedItem());
    }

    private void ControlBox_HelpClick(object sender, EventArgs e)
    {
        SpiSettings.ShowHelp();
    }

    private void BtnOKClick(object sender, EventArgs e)
    {
        SetError("");
        base.DialogResult = DialogResult.None;
        if (!SpiSettings.Apply())
            SetError(Resources.SERIALSETTINGSWRONGVALUES_Label);
        else
            Close();
    }

    private void cmdCancel_Click(object sender, EventArgs e)
    {
        SpiSettings.Revert();
        base.DialogResult = DialogResult.None;
        SetError("");
        Close();
    }

    private void PopulateSamplingEdge()
    {
        // Options are listed in a fixed order, rising edge before falling edge, using
        // SamplingEdgeMap texts, so the selection below can match the current value by that same
        // text.
        List<string> comboBoxTexts = new List<string>();
        comboBoxTexts.Add(SpiSettings.SamplingEdgeMap
            .GetResourceString(SerialSPISamplingEdge.RisingEdge));
        comboBoxTexts.Add(SpiSettings.SamplingEdgeMap
            .GetResourceString(SerialSPISamplingEdge.FallingEdge));
        if (comboBoxTexts.Count > 0)
            SpiSamplingEdgeList.SetItems(comboBoxTexts);
        // If the list holds no items, the current value is shown as plain text instead.
        if (SpiSamplingEdgeList.HasItems())
            SpiSamplingEdgeList.SelectItem(SpiSettings.SamplingEdgeMap
                .GetResourceString(SpiSettings.SamplingEdge));
        else
            SpiSamplingEdgeList.SelectText(SpiSettings.SamplingEdgeMap
                .GetResourceString(SpiSettings.SamplingEdge));
    }

    private void PopulateChipSelectActiveEdgeComboBox()
    {
        List<string> comboBoxTexts = new List<string>();
        comboBoxTexts.Add(SpiSettings.ChipSelectEdgeMap
            .GetResourceString(SerialSPIChipSelActiveEdge.ActiveLow));
        comboBoxTexts.Add(SpiSettings.ChipSelectEdgeMap
            .GetResourceString(SerialSPIChipSelActiveEdge.ActiveHigh));
        if (comboBoxTexts.Count > 0)
            SpiChipSelectList.SetItems(comboBoxTexts);
        if (SpiChipSelectList.HasItems())
        {
            SpiChipSelectList.SelectItem(SpiSettings.ChipSelectEdgeMap
                .GetResourceString(SpiSettings.ChipSelectEdge));
        }
        else
        {
            SpiChipSelectList.SelectText(SpiSettings.ChipSelectEdgeMap
                .GetResourceString(SpiSettings.ChipSelectEdge));
        }
        // The chip select choice can be edited only when SpiSettings.IsEnabled is true.
        SpiChipSelectList.Enabled = SpiSettings.IsEnabled;
    }

    private void PopulateChipSelectedIndexParameters()
    {
        List<int> list = SpiSettings.WordSizeOptions;
        // A null or empty option list leaves the control's items untouched; if it then has none,
        // the current word length is shown as text, so 8 becomes "8".
        if (list != null && list.Count > 0)
            SpiValueList.SetItems(list);
        if (SpiValueList.HasItems())
            SpiValueList.SelectItem(SpiSettings.WordLength);
        else
            SpiValueList.SelectText(SpiSettings.WordLength.ToString());
    }

    private void PopulateBitOrder()
    {
        List<string> comboBoxTexts = new List<string>();
        comboBoxTexts.Add(SpiSettings.BitOrderMap
            .GetResourceString(SerialBitOrdering.LSB));
        comboBoxTexts.Add(SpiSettings.BitOrderMap
            .GetResourceString(SerialBitOrdering.MSB));
        if (comboBoxTexts.Count > 0)
            SpiBitOrderList.SetItems(comboBoxTexts);
        if (SpiBitOrderList.HasItems())
            SpiBitOrderList.SelectItem(SpiSettings.BitOrderMap
                .GetResourceString(SpiSettings.BitOrder));
        else
            SpiBitOrderList.SelectText(SpiSettings.BitOrderMap
                .GetResourceString(SpiSettings.BitOrder));
    }

    /// <summary>
    /// An empty string clears the error icon on the OK button.
    /// </summary>
    private void SetError(string errorStr)
    {
        SpiErrorHighlighter.SetError(base.GetOkButton(), errorStr);
        SpiErrorHighlighter
            .SetIconAlignment(base.GetOkButton(), ErrorIconAlignment.MiddleLeft);
    }
}
