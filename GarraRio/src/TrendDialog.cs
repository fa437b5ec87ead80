/*
 * Builds the dialog used to add a new measurement or edit an existing one. The Add and Edit
 * factories differ only in the title text taken from configuration and in whether a measurement
 * and harmonic settings are passed. Once built, the dialog fills the scope combo box and keeps the
 * harmonic range inputs enabled or disabled to match the gating check boxes. The visibility of the
 * advanced options panel is the only toggle state, shared by the button and the label that expand
 * and collapse it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velbebex.GarraRio;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// Dialog for adding or editing a measurement.
/// </summary>
internal partial class TrendDialog : DialogBase
{
    /// <summary>
    /// Creates a dialog for adding a new measurement.
    /// </summary>
    public static TrendDialog Add(
        ChannelManager context,
        IMeasurementManager selection,
        ViewType viewType)
    {
        return new TrendDialog(
            AppConfig.GetString("Dialogs.EditMeasurement.AddMeasurement"),
            context,
            selection,
            null,
            viewType,
            null);
    }


    /// <summary>
    /// Creates a dialog for editing an existing measurement.
    /// </summary>
    /// <param name="measurement">The measurement to edit.</param>
    public static TrendDialog Edit(
        ChannelManager context,
        IMeasurementManager selection,
        ExistingMeasurement measurement,
        ViewType viewType,
        HarmonicSettings options)
    {
        return new TrendDialog(
            AppConfig.GetString("Dialogs.EditMeasurement.EditMeasurement"),
            context,
            selection,
            measurement,
            viewType,
            options);
    }

    /// <summary>
    /// Rebuilds the scope list and selects the given scope, or the first entry when that scope is
    /// not among Scopes (IndexOf gives -1, replaced by 0).
    /// </summary>
    private void ScopeChanged(MeasurementScope scope)
    {
        MeasurementScope[] scopes = Scopes;

        int i = Array.IndexOf(scopes, scope);
        if (i < 0)
        {
            i = 0;
        }

        // The index is found before clearing, so it still matches the position in the rebuilt
        // list.
        comboChannel.Items.Clear();

        foreach (MeasurementScope ms in scopes)
        {
            comboChannel.Items.Add(ms);
        }

        comboChannel.SelectedIndex = i;
    }


    private static bool RequiresHarmonicOptions(MeasurementBase measurement)
    {
        // Measurements that are not spectrum measurements cast to null and therefore never need
        // harmonic options.
        SpectrumMeasurementCommon harmonic = measurement as SpectrumMeasurementCommon;
        return harmonic != null && harmonic.RequiresHarmonicOptions;
    }


    /// <summary>
    /// Linear search by Guid; when nothing matches it returns 0, the same result as a match on the
    /// first measurement.
    /// </summary>
    public int GetMeasurementIndex(Guid guid)
    {
        for (int i = 0; i < measurements.Length; i++)
        {
            if (measurements[i].Guid == guid)
            {
                return i;
            }
        }
        return 0;
    }


    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // The tooltip may never have been created, hence the null-conditional dispose.
            toolTip?.Dispose();
        }
        base.Dispose(disposing);
    }


    private void SetOptionsEnabled(bool enabled)
    {
        velbebexNumericHarmonicRangeMin.Enabled = enabled;
        velbebexNumericHarmonicRangeMax.Enabled = enabled;
    }


    protected override void OnHelpRequested(HelpEventArgs hevent)
    {
        base.OnHelpRequested(hevent);

        hevent.Handled = true;

        HelpService.ShowHelp(HelpNavigator.Topic, "AddMeasurementdialog.htm");

        UiLog.Write("Add Measurements Dialog: Help requested");
    }


    private void gatingHarmonicsCheckbox_CheckChanged(object sender, EventArgs e)
    {
        // Checking harmonic gating locks the harmonic range minimum and maximum; unchecking
        // unlocks them.
        SetOptionsEnabled(!gatingHarmonicsCheckbox.Checked);
    }


    private void gatingCheckbox_CheckedChanged(object sender, EventArgs e)
    {
        // This flips the current enabled state rather than reading the gating check box, so each
        // change of gating toggles it once.
        gatingHarmonicsCheckbox.Enabled = !gatingHarmonicsCheckbox.Enabled;

        // if gating is not enabled then harmonic gating should remain disabled
        if (harmonicGatingCheckbox.Checked)
        {
            // The range inputs are enabled only when harmonicGatingCheckbox is checked and
            // gatingHarmonicsCheckbox is unchecked; in every other case they stay disabled.
            SetOptionsEnabled(!gatingHarmonicsCheckbox.Checked);
        }
        else
        {
            SetOptionsEnabled(false);
        }
    }


    private void btnAdvancedMeasurements_Click(object sender, EventArgs e)
    {
        if (autoCheckBoxPanel.Visible)
        {
            HideAdvancedOptionsUi();
        }
        else
        {
            ShowAdvancedOptionsUi();
        }

        // Repaints at once so the resized dialog and the swapped image show straight away.
        Refresh();
    }


    private void ShowAdvancedOptionsUi()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrendDialog));

        btnAdvancedMeasurements.Image = ((System.Drawing.Image)(resources.GetObject("Collapse_large")));
        autoCheckBoxPanel.Visible = true;
        // The 450 pixel height makes room for the expanded panel, and HideAdvancedOptionsUi
        // shrinks the dialog back to 192.
        Height = 450;
    }

    private void HideAdvancedOptionsUi()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrendDialog));

        btnAdvancedMeasurements.Image = ((System.Drawing.Image)(resources.GetObject("Expand_large")));
        autoCheckBoxPanel.Visible = false;
        Height = 192;
    }

    void SetOptionsControllerEnabled(bool enabled)
    {
        comboOutputMetricName.Enabled = enabled;
        pictureOutputMetricIcon.Enabled = enabled;
        labelOutputMetric.Enabled = enabled;
    }


    void advancedOptionsLabel_Click(object sender, EventArgs e)
    {
        if (autoCheckBoxPanel.Visible)
        {
            HideAdvancedOptionsUi();
        }
        else
        {
            ShowAdvancedOptionsUi();
        }
    }
}
