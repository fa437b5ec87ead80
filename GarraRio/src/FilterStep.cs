using System.Windows.Forms;
using TSWizards;

/// <summary>
/// Wizard step between the probe's ranges and its description.
/// </summary>
internal class FilterStep : BaseInteriorStep
{
	public FilterStep(WizardSequencer sequencer)
	{
		Name = "FilterStep";
		StepTitle = "Probe filter";
		StepHelpRequested += OnHelpRequested;
	}

	private static void OnHelpRequested(object sender, HelpEventArgs e)
	{
		e.Handled = true;
		HelpService.ShowHelp(HelpNavigator.Topic, "ProbeFilterDialog.htm");
		UiLog.Write("Probe filter step: Help requested.");
	}
}
