using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Velbebex.GarraRio.Properties;
using TSWizards;

internal partial class ProbeScalingStep : BaseInteriorStep
{
	#region Fields
	private readonly WizardSequencer _sequencer;
	private decimal _gradient;
	private decimal _offset;
	private bool _isValidated;
	private bool _helping;
	private Label _scalingMethodsLabel;
	private RadioButton _noScalingMethodRadioButton;
	private RadioButton _linearScalingMethodRadioButton;
	private RadioButton _systemLUTScalingMethodRadioButton;
	private Label _linearScalingMethodLabel;
	private TextBox _gradientTextBox;
	private TextBox _offsetTextBox;
	private Button _editLookUpTableButton;
	private Label _probeChannelsLabel;
	private Label _gradientOffsetLabel;
	private Label _offsetLabel;
	private Label _gradientLabel;
	private GroupBox groupBox1;
	private CheckBox checkBox1;
	private Label _scalingMethodDescriptionLabel;
	private Label _noScalingMethodDescriptionLabel;

	#endregion

	#region Designer-generated code
	private System.ComponentModel.Container components = null;

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	#endregion

	#region Private Functions
	/// <summary>
	/// Enables the linear scaling controls or the lookup table button according to the selected scaling method.
	/// </summary>
	private void RecalculateScalingMethodButtonCheckStates()
	{
		bool linearSelected = _linearScalingMethodRadioButton.Checked;
		bool lutSelected = _systemLUTScalingMethodRadioButton.Checked;

		_gradientTextBox.Enabled = linearSelected;
		_gradientLabel.Enabled = linearSelected;
		_offsetTextBox.Enabled = linearSelected; 
		_offsetLabel.Enabled = linearSelected;

		_editLookUpTableButton.Enabled = lutSelected;
		
		_noScalingMethodCheckBox.Enabled = checkBox1.Checked;
	}

	/// <summary>
	/// Enters new line of text in Edit Lookup Table button.
	/// </summary>
	private void SetEditButtonText()
	{
		_editLookUpTableButton.Text = _sequencer.CurrentLookUpTable() == null
			                              ? Resources.ScalingStepEditLookUpTableButton1
			                              : Resources.ScalingStepEditLookUpTableButton2;
	}

	/// <summary>
	/// Loads new gradient and offset text boxes during linear calculations.
	/// </summary>
	private void PopulateUnityLinearScaling()
	{
		_gradientTextBox.Text = _gradient.ToString();
		_offsetTextBox.Text = _offset.ToString();
	}

	private void OnNoScalingMethodCheckBoxCheckChanged(object sender, EventArgs e)
	{
		_noScalingMethodCheckBox.Enabled = checkBox1.Checked;
	}

	/// <summary>
	/// Invokes the hosting LUT editor form. When this dialog completes, the new hardware 
	/// scaling parameters that should be sent back to the hardware are stored internally 
	/// in this step. This method stores the data in the sequencer.
	/// </summary>
	private void OpenLookUpTable()
	{
		var dialog = new MeasurementScaleDialog(_wizardData, _sequencer.CurrentLookUpTable());
		dialog.StartPosition = FormStartPosition.CenterParent;

		// This is a bit nasty, but it makes the help reset to the correct page each
		// time the gradient / offset dialogs are displayed, without having to 
		// unexpectedly hide and then reshow the dialogs each time. If the field
		// _helping is false, then respond to F1; if not, the dialog will look up the
		// help page to display for us, and we're not interested.
		_helping = true;
		// While this modal dialog is open, _helping is true so the F1 handler below leaves the
		// request to the dialog's own help page.
		DialogResult result = dialog.ShowDialog(this);
		_helping = false;

		// The sequencer's table is replaced only on OK; on cancel the previous table, or null,
		// stays in place.
		if (result == DialogResult.OK)
		{
			_sequencer.SetCurrentLookUpTable(dialog.GetLookUpTable());
		}
		// The button text is refreshed either way, since it depends on whether the sequencer holds
		// a table at all.
		SetEditButtonText();
	}
	#endregion

	#region Overidden Protected Functions
	protected override void OnShowStep(TSWizards.ShowStepEventArgs e)
	{
		base.OnShowStep(e);
		_probeChannelsLabel.Text = _wizardData.CurrentVariant().ToString();
	}
	#endregion

	#region Events

	/// <summary>
	/// Linear Scaling Method Radio Button (RadioButton) - Check Changed.
	/// </summary>
	/// <param name="sender">System source of event.</param>
	/// <param name="e">Event arguments.</param>
	private void OnLinearScalingMethodRadioButtonCheckChanged(object sender, EventArgs e)
	{
		// CheckedChanged fires for the button being cleared as well as the one being set, so only
		// the newly checked button recalculates and logs.
		if (_linearScalingMethodRadioButton.Checked)
		{
			RecalculateScalingMethodButtonCheckStates();

			UiLog.Write("Probe scaling step: Linear scaling selected.");
		}
	}

	/// <summary>
	/// System Lookup Table Scaling Method Radio Button (RadioButton) - Check Changed.
	/// </summary>
	/// <param name="sender">System source of event.</param>
	/// <param name="e">Event arguments.</param>
	private void OnSystemLookUpTableScaleRadioButtonCheckChanged(object sender, EventArgs e)
	{
		if (_systemLUTScalingMethodRadioButton.Checked)
		{
			RecalculateScalingMethodButtonCheckStates();

			UiLog.Write("Probe scaling step: Lookup table scaling selected.");
		}
	}

	/// <summary>
	/// No Scaling Method Radio Button (RadioButton) - Check Changed.
	/// </summary>
	/// <param name="sender">System source of event.</param>
	/// <param name="e">Event arguments.</param>
	private void OnNoScalingMethodRadioButtonCheckChanged(object sender, EventArgs e)
	{
		if (_noScalingMethodRadioButton.Checked)
		{
			RecalculateScalingMethodButtonCheckStates();

			UiLog.Write("Probe scaling step: No scaling selected.");
		}
	}

	/// <summary>
	/// Edit Lookup Table Button (Button) - Click.
	/// </summary>
	/// <param name="sender">System source of event.</param>
	/// <param name="e">Event arguments.</param>
	private void OnEditLookUpTableButtonClicked(object sender, EventArgs e)
	{
		UiLog.Write("Probe scaling step: Edit lookup table button clicked.");
		OpenLookUpTable();
	}

	/// <summary>
	/// Gradient Textbox Validator (TextBox) - Validate.
	/// </summary>
	/// <param name="sender">System source of event.</param>
	/// <param name="e">Event arguments.</param>
	private void OnGradientTextBoxValidate(object sender, CancelEventArgs e)
	{
		// Validation shares one _isValidated flag, so it reflects only whichever of gradient or
		// offset was validated last.
		_isValidated = TryParseValue(_gradientTextBox, ref _gradient);
		if (!_isValidated)
		{
			// Cancel is left false, so focus may still leave the box; the stored value keeps its
			// last good parse.
			e.Cancel = false;

			UiLog.Write("Probe scaling step: Gradient '{0}' invalid.", _gradientTextBox.Text);
		}
		else
			UiLog.Write("Probe scaling step: Gradient '{0}' validated.", _gradient.ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// Offset Textbox Validator (TextBox) - Validate.
	/// </summary>
	/// <param name="sender">System source of event.</param>
	/// <param name="e">Event arguments.</param>
	private void OnOffsetTextBoxValidate(object sender, CancelEventArgs e)
	{
		_isValidated = TryParseValue(_offsetTextBox, ref _offset);
		if (!_isValidated)
		{
			e.Cancel = false;

			UiLog.Write("Probe scaling step: Offset '{0}' invalid.", _offsetTextBox.Text);
		}
		else
			UiLog.Write("Probe scaling step: Offset '{0}' validated.", _offset.ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// Rewrites the gradient and offset text boxes from the stored values.
	/// </summary>
	/// <param name="sender">System source of event.</param>
	/// <param name="e">Event arguments.</param>
	private void OnGradientTextBoxValidated(object sender, EventArgs e)
	{
		// Both boxes are rewritten from the stored decimals, so a bad entry is replaced by the
		// last valid value, and input like "2.50" is shown in its parsed form.
		PopulateUnityLinearScaling();
	}

	/// <summary>
	/// Rewrites the gradient and offset text boxes from the stored values.
	/// </summary>
	/// <param name="sender">Event source.</param>
	/// <param name="e">Event arguments.</param>
	private void OnOffsetTextBoxValidated(object sender, EventArgs e)
	{
		PopulateUnityLinearScaling();
	}

	/// <summary>
	/// Handles requests for help from the user: if this step is not already displaying
	/// some help we look up the chm HTML page and show it in the HTML viewer; otherwise
	/// it passes the help request through to BaseInteriorStep.
	/// </summary>
	private void OnHelpRequested(object sender, HelpEventArgs e)
	{
		// When _helping is true the event is left unhandled so the open lookup table dialog can
		// show its own topic.
		if (!_helping)
		{
			e.Handled = true;
			HelpService.ShowHelp(HelpNavigator.Topic, "ScalingMethodDialog.htm");
			UiLog.Write("Probe scaling step: Help requested.");
		}
	}

	/// <summary>
	/// Gradient Textbox KeyPressed (TextBox) - KeyPress.
	/// </summary>
	/// <param name="sender">System source of event.</param>
	/// <param name="e">Event arguments.</param>
	private void OnGradientTextBoxKeyPress(object sender, KeyPressEventArgs e)
	{
		// Digits and backspace always pass; a '.' or '-' is accepted only if the text has none
		// yet, so "1.5" is allowed but a second '.' is blocked. The '-' may still land at any
		// position.
		if (!Regex.IsMatch(e.KeyChar.ToString(), @"\d+"))
		{
			if ((e.KeyChar != '.' || _gradientTextBox.Text.IndexOf('.') != -1 ))
			{
				if ((e.KeyChar != '-' || _gradientTextBox.Text.IndexOf('-') != -1 ))
				{
					if (e.KeyChar != '\b')
					{
						e.Handled = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Offset Textbox KeyPressed (TextBox) - KeyPress.
	/// </summary>
	/// <param name="sender">System source of event.</param>
	/// <param name="e">Event arguments.</param>
	private void OnOffsetTextBoxKeyPress(object sender, KeyPressEventArgs e)
	{
		// The same rules as the gradient box: digits, backspace, and at most one '.' and one '-'.
		if (!Regex.IsMatch(e.KeyChar.ToString(), @"\d+"))
		{
			if ((e.KeyChar != '.' || _offsetTextBox.Text.IndexOf('.') != -1))
			{
				if ((e.KeyChar != '-' || _offsetTextBox.Text.IndexOf('-') != -1))
				{
					if (e.KeyChar != '\b')
					{
						e.Handled = true;
					}
				}
			}
		}
	}

	#endregion
}
