using System.ComponentModel;
using System.Windows.Forms;

internal partial class ProbeUnitsStep
{
	private Panel _standardUnitsPanel;
	private readonly ProbeSetting _probe;

	public ProbeUnitsStep(WizardSequencer sequencer)
	{
		_probe = sequencer.a();
		InitializeComponent();
		// A probe being edited shows the custom units it has.
		_customUnitsRadioBtn.Checked = _probe.CustomUnit != null;
		_unitChannelTxt.Text = _probe.CustomUnit;
		_unitTimebaseTxt.Text = _probe.CustomTimeUnit;
	}

	/// <summary>
	/// Gives the probe the custom units typed, or none when standard units are chosen.
	/// </summary>
	protected override void OnValidateStep(CancelEventArgs e)
	{
		base.OnValidateStep(e);
		bool custom = _customUnitsRadioBtn.Checked;
		_probe.CustomUnit = custom ? _unitChannelTxt.Text.Trim() : null;
		_probe.CustomTimeUnit = custom ? _unitTimebaseTxt.Text.Trim() : null;
		UiLog.Write("Probe units step: Step validated.");
	}

	private void InitializeComponent()
	{
		this._outputUnitsLbl = new Label();
		this._standardUnitsRadioBtn = new RadioButton();
		this._standardUnitsPanel = new Panel();
		this._customUnitsRadioBtn = new RadioButton();
		this._customUnitsEntryPanel = new Panel();
		this._customUnitsLbl = new Label();
		this._unitChannelTxt = new TextBox();
		this._timeLbl = new Label();
		this._unitTimebaseTxt = new TextBox();
		this._SIMagnitudes = new RadioButton();
		this._standardFormMagnitudes = new RadioButton();
		this.SuspendLayout();
		this._outputUnitsLbl.Text = "Output units of the probe:";
		this._outputUnitsLbl.Dock = DockStyle.Top;
		this._standardUnitsRadioBtn.Text = "Standard units";
		this._standardUnitsRadioBtn.Dock = DockStyle.Top;
		this._standardUnitsRadioBtn.Checked = true;
		this._standardUnitsRadioBtn.CheckedChanged += new System.EventHandler(this.OnStandardUnitsRadioButtonCheckChanged);
		this._standardUnitsPanel.Dock = DockStyle.Top;
		this._standardUnitsPanel.Height = 8;
		this._customUnitsRadioBtn.Text = "Custom units";
		this._customUnitsRadioBtn.Dock = DockStyle.Top;
		this._customUnitsRadioBtn.CheckedChanged += new System.EventHandler(this.OnCustomUnitsRadioButtonCheckChanged);
		this._customUnitsLbl.Text = "Units:";
		this._customUnitsLbl.AutoSize = true;
		this._timeLbl.Text = "Time units:";
		this._timeLbl.AutoSize = true;
		this._SIMagnitudes.Text = "SI magnitudes";
		this._SIMagnitudes.Checked = true;
		this._SIMagnitudes.CheckedChanged += new System.EventHandler(this.OnMagnitudesRadioButtonCheckChanged);
		this._standardFormMagnitudes.Text = "Standard form";
		this._standardFormMagnitudes.CheckedChanged += new System.EventHandler(this.OnMagnitudesRadioButtonCheckChanged);
		FlowLayoutPanel entries = new FlowLayoutPanel();
		entries.Dock = DockStyle.Fill;
		entries.Controls.AddRange(new Control[] { this._customUnitsLbl, this._unitChannelTxt, this._timeLbl, this._unitTimebaseTxt, this._SIMagnitudes, this._standardFormMagnitudes });
		this._customUnitsEntryPanel.Dock = DockStyle.Top;
		this._customUnitsEntryPanel.Height = 64;
		this._customUnitsEntryPanel.Controls.Add(entries);
		this.Controls.Add(this._customUnitsEntryPanel);
		this.Controls.Add(this._customUnitsRadioBtn);
		this.Controls.Add(this._standardUnitsPanel);
		this.Controls.Add(this._standardUnitsRadioBtn);
		this.Controls.Add(this._outputUnitsLbl);
		this.Controls.SetChildIndex(this.Description, this.Controls.Count - 1);
		this.Name = "ProbeUnitsStep";
		this.StepTitle = "Probe output units";
		this.StepHelpRequested += new HelpEventHandler(ProbeUnitsStep.OnHelpRequested);
		this.ResumeLayout(false);
	}
}
