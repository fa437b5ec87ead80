using System;
using System.ComponentModel;
using System.Windows.Forms;
using Velbebex.Common.Dal;
using TSWizards;

/// <summary>
/// Wizard step that lets the user manage a list of manually-entered oscilloscope ranges.
/// </summary>
internal partial class ManualRangesStep : BaseInteriorStep
{
	#region Private fields
	private readonly WizardSequencer _sequencer;
	private DeviceVariant _variant;
	private int _rangeEntryEditRangeCount;
	private MouseButtons _rangeEntryActionBitMask;
	private bool _populatingVariants;

	#endregion

	#region Windows Form Designer generated code
	private Label _addRemoveRangesLabel;
	private Button _newRangeButton;
	private Button _editRangeButton;
	private Button _deleteRangeButton;
	private LayoutPanel _rangesLayoutPanel;
	private Label _editRangesLabel;
	private Label _volatilityNote;
	private Button _additionalButton;
	private System.ComponentModel.Container components = null;

	protected override void Dispose( bool disposing ) 
	{
		if( disposing && (components != null) )
		{
			components.Dispose();
		}
		base.Dispose( disposing );
	}
	#endregion

	/// <summary>
	/// Construct a new add/remove range wizard step.
	/// </summary>
	/// <param name="sequencer">Acquisition parameters of the hardware attached to the 
	/// wizard. This step may change these.
	/// </param>
	public ManualRangesStep(WizardSequencer sequencer)
	{
		_sequencer = sequencer;

		_variant = sequencer.CurrentVariant();
		_editedRange = null;
		// A count of -1 marks that no range entry is being edited yet.
		_rangeEntryEditRangeCount = -1;
		_rangeEntryActionBitMask = MouseButtons.None;

		InitializeComponent();

		_rangesListBox.SmallImageList = new ImageList();
		// Build up the list of ranges on the device with the current variant highl
		PopulateRangeLists(_sequencer.CurrentRanges());

		// The flag is raised only while the variant list is filled and selected, so handlers can
		// tell that programmatic selection from a user choice.
		_populatingVariants = true;
		PopulateCurrentVariant();
		_populatingVariants = false;
	}

	protected override void OnShowStep(TSWizards.ShowStepEventArgs e)
	{
		base.OnShowStep (e);

		// Each time the step is shown, any half-finished edit is cleared by passing an empty id
		// and an index of -1.
		SetEditingRange(Guid.Empty, -1);

		UpdateRangeControls();
	}
	
	private void PopulateCurrentVariant()
	{
		var connectedVariants = AppLogger.Instance.EnabledVariants;
		_variantsList.AddItems(connectedVariants);
		_variantsList.SelectItem(_variant);	
	}

	/// <summary>
	/// Instruct all buttons as to whether they should be enabled or 
	/// disabled.
	/// </summary>
	private void EnableListBoxButtons()
	{
		// Edit and delete act on the selection, so both stay disabled while nothing is selected.
		bool enableEditButton = SelectedRange() != null;
		_editRangeButton.Enabled = enableEditButton;
		_deleteRangeButton.Enabled = enableEditButton;
	}

	/// <summary>
	/// Add the new range to the current voltage ranges list on the device.
	/// </summary>
	private void OnNewRangeButtonClick(object sender, EventArgs e)
	{
		UiLog.Write("Manual ranges step: New range button clicked");
		NewRange();
	}

	/// <summary>
	/// Alter the selected range in the current voltage ranges list on the device.
	/// </summary>
	private void OnEditRangeButtonClick(object sender, EventArgs e)
	{
		UiLog.Write("Manual ranges step: Edit button clicked");
		EditRange();

		// Edit and delete raise an update with false after the change; the new-range path does not
		// raise one here.
		RaiseUpdateRequired(false);
	}

	/// <summary>
	/// Delete the selected range from the current voltage ranges list on the device.
	/// </summary>
	private void OnDeleteRangeButtonClick(object sender, EventArgs e)
	{
		UiLog.Write("Manual ranges step: Delete button clicked");
		DeleteRange();

		RaiseUpdateRequired(false);
	}


	/// <summary>
	/// Convert <see cref="DeviceVariant"/> to its string representation
	/// </summary>
	/// <param name="variant"></param>
	/// <returns></returns>
	private string VariantString(DeviceVariant variant)
	{
		// The type converter is tried first so the string matches the one the designer and
		// property grids show; ToString is the fallback.
		var converter = TypeDescriptor.GetConverter(typeof (DeviceVariant));

		if ((converter != null) && converter.CanConvertTo(typeof (string)))
		{
			return (string) converter.ConvertTo(variant, typeof (string));
		}

		return variant.ToString();
	}

	/// <summary>
	/// This event handler deletes the selected range when the
	/// delete key is pressed.
	/// </summary>
	private void OnRangesListKeyUp(object sender, KeyEventArgs e)
	{
		// Only Delete is handled, on key up, so holding the key removes one range rather than
		// repeating.
		if (e.KeyCode == Keys.Delete)
		{
			UiLog.Write("Manual ranges step: Delete key up on ranges list box.");
			DeleteRange();

			RaiseUpdateRequired(false);
		}
	}

	/// <summary>
	/// Handle requests for help on this step.
	/// </summary>
	private void OnHelpRequested (object sender, HelpEventArgs e)
	{
		e.Handled = true;
		UiLog.Write("Manual ranges step: Help requested");
		HelpService.ShowHelp(HelpNavigator.Topic, "ManualRangesSetupDialog.htm");
	}

}
