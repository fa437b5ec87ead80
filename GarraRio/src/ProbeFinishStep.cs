/*
 * Shows a closing wizard page whose two labels and base Description take their text and layout
 * from this class's resources; pressing F1 on the step marks the request handled, opens a fixed
 * help topic and logs it.
 */
using System.Windows.Forms;
using TSWizards;


/// <summary>
/// A step which shows a dialog informing the user that a third-party probe was successfully defined.
/// </summary>
internal class ProbeFinishStep : BaseExteriorStep
{
	private Label _categoryLabel;
	private Label _guidUpdateWarningLabel;

	/// <summary>The constructor.</summary>
	public ProbeFinishStep()
	{
		InitializeComponent();
	}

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

	/// <summary>
	/// Layout stays suspended while each label is filled from resources, then resumes without
	/// forcing an immediate layout pass.
	/// </summary>
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProbeFinishStep));
		this._guidUpdateWarningLabel = new System.Windows.Forms.Label();
		this._categoryLabel = new System.Windows.Forms.Label();
		this.SuspendLayout();
		// 
		// Description
		// 
		this.Description.AccessibleDescription = null;
		this.Description.AccessibleName = null;
		resources.ApplyResources(this.Description, "Description");
		this.Description.Font = null;
		// 
		// _guidUpdateWarningLabel
		// 
		this._guidUpdateWarningLabel.AccessibleDescription = null;
		this._guidUpdateWarningLabel.AccessibleName = null;
		resources.ApplyResources(this._guidUpdateWarningLabel, "_guidUpdateWarningLabel");
		this._guidUpdateWarningLabel.Name = "_guidUpdateWarningLabel";
		// 
		// _categoryLabel
		// 
		this._categoryLabel.AccessibleDescription = null;
		this._categoryLabel.AccessibleName = null;
		resources.ApplyResources(this._categoryLabel, "_categoryLabel");
		this._categoryLabel.Font = null;
		this._categoryLabel.Name = "_categoryLabel";
		// 
		// ProbeFinishStep
		// 
		this.AccessibleDescription = null;
		this.AccessibleName = null;
		resources.ApplyResources(this, "$this");
		this.BackgroundImage = null;
		this.Font = null;
		this.Name = "ProbeFinishStep";
		this.StepHelpRequested += new HelpEventHandler(this.OnHelpRequested);
		this.Controls.SetChildIndex(this.Description, 0);
		this.ResumeLayout(false);

	}
	#endregion

	private void OnHelpRequested(object sender, HelpEventArgs e)
	{
		// Marking the request handled stops the base step from also answering F1, so only this
		// finish-page topic opens.
		e.Handled = true;
		HelpService.ShowHelp(HelpNavigator.Topic, "CustomProbeFinishedDialog.htm");
		UiLog.Write("Probe finish step: Help requested.");
	}
}
