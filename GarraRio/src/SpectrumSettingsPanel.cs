/*
 * Edits spectrum settings through combo boxes and a reference text box. Each committed change
 * copies the whole settings object into `interfaceManager.a().SpectrumConfig` and logs the current
 * selections. The reference text box holds either an impedance or a voltage, chosen by log unit
 * index 2 or 3. `PopulateControls` fills the lists, sets the selections from the settings, and
 * then updates the dependent controls.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

internal partial class SpectrumSettingsPanel : FlowLayoutPanel
{
	private void Autoscale()
	{
		scaleTypeSelector.a(1);
	}

	private void DefaultScale()
	{
		scaleTypeSelector.a(0);
	}

	private void UpdateControlsEnabledState()
	{
		// The reference text and log unit are editable only while the scale type is 0.
		referenceTextBox.Enabled = (spectrumSettings.GetScaleType() == 0);
		logUnitComboBox.Enabled = (spectrumSettings.GetScaleType() == 0);
	}

	private void OnReferenceKeyDown(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Return)
		{
			// Pressing Enter commits the same way as leaving the box: the text is parsed into the
			// settings first, and the settings are then applied.
			ApplyReferenceText();
			ApplySettings();
		}
	}

	private void ApplyReferenceText()
	{
		// Index 2 routes the text to the impedance and index 3 to the voltage; other units ignore
		// the text. The box is then rewritten from the getter, so it shows the stored value rather
		// than the raw input.
		if (logUnitComboBox.j() == 2)
		{
			spectrumSettings.SetReferenceImpedance(referenceTextBox.Text);
			referenceTextBox.Text = spectrumSettings.GetReferenceImpedance();
			return;
		}
		if (logUnitComboBox.j() == 3)
		{
			spectrumSettings.SetReferenceVoltage(referenceTextBox.Text);
			referenceTextBox.Text = spectrumSettings.GetReferenceVoltage();
		}
	}

	private void OnActionClick(object sender, EventArgs e)
	{
		actionButton.a();
	}

	private void OnSelectionChanged(object sender, EventArgs e)
	{
		actionButton.a();
		ApplySettings();
	}

	public bool IsActionEnabled()
	{
		return actionButton.Enabled;
	}

	public void SetActionEnabled(bool value)
	{
		actionButton.Enabled = value;
	}

	public bool IsActionVisible()
	{
		return actionButton.Visible;
	}

	public void SetActionVisible(bool value)
	{
		actionButton.Visible = value;
	}

	public void RefreshSelection()
	{
		actionButton.a();
	}

	private void OnReferenceLeave(object sender, EventArgs e)
	{
		ApplyReferenceText();
		ApplySettings();
	}

	private void SpectrumComboBoxesReset()
	{
		if (logUnitComboBox.j() == 2)
		{
			referenceTextBox.Text = spectrumSettings.GetReferenceImpedance();
			return;
		}
		if (logUnitComboBox.j() == 3)
		{
			referenceTextBox.Text = spectrumSettings.GetReferenceVoltage();
		}
	}

	private void OnSettingChanged(object sender, EventArgs e)
	{
		ApplySettings();
	}

	private void ApplySettings()
	{
		// Copies the full settings object on every change instead of a single field, so the target
		// always matches every control at once.
		interfaceManager.a().SpectrumConfig.CopyFrom(spectrumSettings);
		Log.Write(TraceLevel.Info, "Frequency Band Index = " + frequencyBandComboBox.m());
		Log.Write(TraceLevel.Info, "Window Type = " + windowTypeComboBox.m());
		Log.Write(TraceLevel.Info, "Display Mode = " + displayModeComboBox.m());
		// Any nonzero scale selection is logged as Linear and zero as Logarithmic.
		Log.Write(TraceLevel.Info, "Scale Type = " + (Convert.ToBoolean(scaleTypeSelector.b()) ? "Linear" : "Logarithmic"));
		Log.Write(TraceLevel.Info, "Log unit = " + logUnitComboBox.m());
	}

	private void PopulateControls()
	{
		// Layout is suspended while all the lists and selections are set, then resumed in a single
		// pass.
		SuspendLayout();
		displayModeComboBox.b(DisplayModeNames);
		displayModeComboBox.a((int)spectrumSettings.GetDisplayMode());
		frequencyBandComboBox.b(FrequencyBandNames());
		frequencyBandComboBox.a(spectrumSettings.GetFrequencyBand());
		windowTypeComboBox.b(WindowTypeNames);
		windowTypeComboBox.a((int)spectrumSettings.GetWindowType());
		scaleTypeSelector.a(spectrumSettings.GetScaleType());
		logUnitComboBox.b(LogUnitNames);
		logUnitComboBox.a(spectrumSettings.GetLogUnit());
		// This must follow the scale type and log unit selections, because both dependent steps
		// read those values back.
		UpdateControlsEnabledState();
		SpectrumComboBoxesReset();
		ResumeLayout(true);
	}

	protected override void Dispose(bool disposing)
	{
		// Disposes the designer container only on an explicit dispose, not from a finalizer.
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private readonly InterfaceManager interfaceManager;

	private SpectrumSettings spectrumSettings;

	private System.ComponentModel.IContainer components;

	private TableLayoutPanel layoutPanel;
}
