using System;
using System.ComponentModel;
using System.Windows.Forms;
using TSWizards;

/// <summary>
/// Wizard step that lets the user set up the output scaling of the probe.
/// </summary>
/// <remarks>
/// This wizard step is really just a placeholder to maintain backwards compatability
/// with previous versions of GarraRio which had this step in the probe wizard. We
/// have made this step unreachable and pre-picked standard units because the majority
/// of probes only require standard units; however, removing it altogether might
/// break existing third party wizard DLLs which rely on its response so
/// this step was retained -- but modified.
/// </remarks>
internal partial class ProbeUnitsStep : BaseInteriorStep
{
	#region Windows Form Designer generated code
	private System.ComponentModel.Container components = null;

	protected override void Dispose( bool disposing )
	{
		if( disposing && (components != null) )
		{
			components.Dispose();
		}
		base.Dispose( disposing );
	}

	private Label _outputUnitsLbl;
	private RadioButton _standardUnitsRadioBtn;
	private RadioButton _customUnitsRadioBtn;
	private TextBox _unitChannelTxt;
	private TextBox _unitTimebaseTxt;
	private RadioButton _SIMagnitudes;
	private Label _customUnitsLbl;
	private Label _timeLbl;
	private RadioButton _standardFormMagnitudes;
	private Panel _customUnitsEntryPanel;

	#endregion

	private void UpdateControlStates()
	{
		// Custom and standard units are mutually exclusive, so one flag drives both groups of
		// controls.
		bool usingCustomUnits = _customUnitsRadioBtn.Checked;

		// Custom unit controls are only enabled if the custom linear/lookup table x-axis
		// units radio button is checked.
		_customUnitsLbl.Enabled = usingCustomUnits;
		_timeLbl.Enabled = usingCustomUnits;
		_unitChannelTxt.Enabled = usingCustomUnits;
		_unitTimebaseTxt.Enabled = usingCustomUnits;
		// Standard-form magnitudes stay disabled in every state, whichever units are chosen.
		_standardFormMagnitudes.Enabled = false;
		_SIMagnitudes.Enabled = usingCustomUnits;

		// The standard units panel is enabled only if custom units are not selected.
		_standardUnitsPanel.Enabled = !usingCustomUnits;
	}

	protected override void OnShowStep(TSWizards.ShowStepEventArgs e)
	{
		base.OnShowStep(e);

		UpdateControlStates();
	}

	private void OnStandardUnitsRadioButtonCheckChanged(object sender, EventArgs e)
	{
		if (_standardUnitsRadioBtn.Checked) 
		{
			UpdateControlStates();

			UiLog.Write("Probe units step: Standard unit selected.");
		}
	}

	private void OnCustomUnitsRadioButtonCheckChanged(object sender, EventArgs e)
	{
		if (_customUnitsRadioBtn.Checked) 
		{
			UpdateControlStates();

			UiLog.Write("Probe units step: Custom unit selected.");
		}
	}
	
	private void OnMagnitudesRadioButtonCheckChanged(object sender, EventArgs e)
	{
		// This handler logs on either magnitude button's change, so a single switch can log twice,
		// once from each button.
		UiLog.Write("Probe units step: {0} magnitudes selected.", _SIMagnitudes.Checked ? "SI" : "Standard form");
	}

	private static void OnHelpRequested(object sender, HelpEventArgs e)
	{
		e.Handled = true;
		HelpService.ShowHelp(HelpNavigator.Topic, "ProbeOutputUnitsDialog.htm");
		UiLog.Write("Probe units step: Help requested.");
	}
}
