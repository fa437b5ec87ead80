using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

internal partial class ProbeScalingStep
{
	private readonly WizardSequencer _wizardData;
	private CheckBox _noScalingMethodCheckBox;

	public ProbeScalingStep(WizardSequencer sequencer)
	{
		_sequencer = sequencer;
		_wizardData = sequencer;
		_gradient = 1m;
		_offset = 0m;
		_isValidated = true;
		InitializeComponent();
		PopulateUnityLinearScaling();
		_noScalingMethodRadioButton.Checked = true;
		RecalculateScalingMethodButtonCheckStates();
		SetEditButtonText();
	}

	private void InitializeComponent()
	{
		this._scalingMethodsLabel = new Label();
		this._scalingMethodDescriptionLabel = new Label();
		this._noScalingMethodRadioButton = new RadioButton();
		this._noScalingMethodDescriptionLabel = new Label();
		this._linearScalingMethodRadioButton = new RadioButton();
		this._linearScalingMethodLabel = new Label();
		this._gradientOffsetLabel = new Label();
		this._gradientLabel = new Label();
		this._gradientTextBox = new TextBox();
		this._offsetLabel = new Label();
		this._offsetTextBox = new TextBox();
		this._systemLUTScalingMethodRadioButton = new RadioButton();
		this._editLookUpTableButton = new Button();
		this._probeChannelsLabel = new Label();
		this.groupBox1 = new GroupBox();
		this.checkBox1 = new CheckBox();
		this._noScalingMethodCheckBox = new CheckBox();
		this.SuspendLayout();
		this._scalingMethodsLabel.Text = "Scaling method:";
		this._noScalingMethodRadioButton.Text = "No scaling";
		this._noScalingMethodRadioButton.CheckedChanged += new EventHandler(this.OnNoScalingMethodRadioButtonCheckChanged);
		this._linearScalingMethodRadioButton.Text = "Linear (y = mx + c)";
		this._linearScalingMethodRadioButton.CheckedChanged += new EventHandler(this.OnLinearScalingMethodRadioButtonCheckChanged);
		this._gradientLabel.Text = "Gradient (m):";
		this._gradientTextBox.Validating += new CancelEventHandler(this.OnGradientTextBoxValidate);
		this._gradientTextBox.Validated += new EventHandler(this.OnGradientTextBoxValidated);
		this._gradientTextBox.KeyPress += new KeyPressEventHandler(this.OnGradientTextBoxKeyPress);
		this._offsetLabel.Text = "Offset (c):";
		this._offsetTextBox.Validating += new CancelEventHandler(this.OnOffsetTextBoxValidate);
		this._offsetTextBox.Validated += new EventHandler(this.OnOffsetTextBoxValidated);
		this._offsetTextBox.KeyPress += new KeyPressEventHandler(this.OnOffsetTextBoxKeyPress);
		this._systemLUTScalingMethodRadioButton.Text = "Lookup table";
		this._systemLUTScalingMethodRadioButton.CheckedChanged += new EventHandler(this.OnSystemLookUpTableScaleRadioButtonCheckChanged);
		this._editLookUpTableButton.AutoSize = true;
		this._editLookUpTableButton.Click += new EventHandler(this.OnEditLookUpTableButtonClicked);
		this.checkBox1.CheckedChanged += new EventHandler(this.OnNoScalingMethodCheckBoxCheckChanged);
		this.groupBox1.Visible = false;
		this.groupBox1.Controls.Add(this.checkBox1);
		this.groupBox1.Controls.Add(this._noScalingMethodCheckBox);
		FlowLayoutPanel layout = new FlowLayoutPanel();
		layout.Dock = DockStyle.Fill;
		layout.FlowDirection = FlowDirection.TopDown;
		layout.Controls.AddRange(new Control[] { this._probeChannelsLabel, this._scalingMethodsLabel, this._scalingMethodDescriptionLabel,
			this._noScalingMethodRadioButton, this._noScalingMethodDescriptionLabel, this._linearScalingMethodRadioButton, this._linearScalingMethodLabel,
			this._gradientOffsetLabel, this._gradientLabel, this._gradientTextBox, this._offsetLabel, this._offsetTextBox,
			this._systemLUTScalingMethodRadioButton, this._editLookUpTableButton, this.groupBox1 });
		this.Controls.Add(layout);
		this.Controls.SetChildIndex(layout, 0);
		this.Name = "ProbeScalingStep";
		this.StepTitle = "Probe scaling";
		this.StepHelpRequested += new HelpEventHandler(this.OnHelpRequested);
		this.ResumeLayout(false);
	}

	/// <summary>
	/// The box's number; text that is no number leaves the value as it was.
	/// </summary>
	private static bool TryParseValue(TextBox box, ref decimal value)
	{
		decimal parsed;
		if (!decimal.TryParse(box.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out parsed))
		{
			return false;
		}
		value = parsed;
		return true;
	}

	/// <summary>
	/// Gives the probe the chosen scaling; a step with an invalid linear scaling or no lookup
	/// table stays shown.
	/// </summary>
	protected override void OnValidateStep(CancelEventArgs e)
	{
		base.OnValidateStep(e);
		IValueScaler scaling;
		if (_linearScalingMethodRadioButton.Checked)
		{
			if (!_isValidated)
			{
				e.Cancel = true;
				return;
			}
			float max = 0f;
			foreach (float volts in ProbeRegistry.InputRangeVolts)
			{
				max = Math.Max(max, volts);
			}
			decimal m = (decimal)max;
			scaling = new ScalingTable(new[] { -m, m }, new[] { -m * _gradient + _offset, m * _gradient + _offset }, 0, 0);
		}
		else if (_systemLUTScalingMethodRadioButton.Checked)
		{
			if (_sequencer.CurrentLookUpTable() == null)
			{
				e.Cancel = true;
				return;
			}
			scaling = _sequencer.CurrentLookUpTable();
		}
		else
		{
			scaling = new ScalingFactor(1f);
		}
		_sequencer.a().SetScaling(scaling, true);
		_sequencer.ScaleRanges();
		UiLog.Write("Probe scaling step: Step validated.");
	}
}
