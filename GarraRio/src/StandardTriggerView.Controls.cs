/*
 * Builds the trigger form by hand. Captions sit at fixed 28-pixel rows on the left with a combo or
 * numeric beside each, and a diagram with a description sits to the right. Edits reach the smart
 * views only while binding is false. BindControls sets binding around loading values so the loads
 * are not written back. UpdateControlStates shows or hides rows from flags unless updates are
 * suspended.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal partial class StandardTriggerView
{
	private Label sourceLabel;
	private ComboBox sourceComboBox;
	private Label directionLabel;
	private ComboBox directionComboBox;
	private Label conditionLabel;
	private ComboBox conditionComboBox;
	private Label threshold1Label;
	private NumericUpDown threshold1Numeric;
	private Label threshold2Label;
	private NumericUpDown threshold2Numeric;
	private Label hysteresisLabel;
	private NumericUpDown hysteresisNumeric;
	private Label time1Label;
	private NumericUpDown time1Numeric;
	private Label time2Label;
	private NumericUpDown time2Numeric;
	private Label descriptionLabel;
	/// <summary>
	/// True while BindControls loads values. Every change handler checks it.
	/// </summary>
	private bool binding;

	public StandardTriggerView()
	{
		InitializeComponent();
		// Must run after InitializeComponent, which creates these labels.
		primaryLabelText = threshold1Label.Text;
		secondaryLabelText = threshold2Label.Text;
		defaultDirectionLabel = directionLabel.Text;
	}

	private void InitializeComponent()
	{
		components = new System.ComponentModel.Container();
		diagramPictureBox = new PictureBox { Location = new Point(250, 8), Size = new Size(200, 120), BorderStyle = BorderStyle.FixedSingle };
		diagramPictureBox.Paint += (s, e) => { if (diagram != null) diagram.Draw(e.Graphics); };
		descriptionLabel = new Label { Location = new Point(250, 134), Size = new Size(200, 40) };
		sourceComboBox = AddCombo(sourceLabel = AddLabel("Source", 0));
		directionComboBox = AddCombo(directionLabel = AddLabel("Direction", 1));
		conditionComboBox = AddCombo(conditionLabel = AddLabel("Condition", 2));
		threshold1Numeric = AddNumeric(threshold1Label = AddLabel("Threshold (V)", 3), -1000, 1000);
		threshold2Numeric = AddNumeric(threshold2Label = AddLabel("Threshold 2 (V)", 4), -1000, 1000);
		hysteresisNumeric = AddNumeric(hysteresisLabel = AddLabel("Hysteresis (%)", 5), 0, 100);
		time1Numeric = AddNumeric(time1Label = AddLabel("Time (µs)", 6), 0, 1000000000);
		time2Numeric = AddNumeric(time2Label = AddLabel("Time 2 (µs)", 7), 0, 1000000000);
		sourceComboBox.SelectionChangeCommitted += (s, e) => { if (!binding && smartView != null) smartView.SetSource(sourceComboBox.SelectedIndex); };
		directionComboBox.SelectionChangeCommitted += (s, e) => { if (!binding && smartView != null) smartView.SetDirection(directionComboBox.SelectedIndex); };
		conditionComboBox.SelectionChangeCommitted += (s, e) =>
		{
			if (!binding && additionalSmartView != null)
			{
				additionalSmartView.SetCondition(conditionComboBox.SelectedIndex);
				additionalSmartView.ModelUpdate();
			}
		};
		threshold1Numeric.ValueChanged += (s, e) => OnNumericChanged(threshold1Numeric, v => smartView.Threshold1 = v);
		threshold2Numeric.ValueChanged += (s, e) => OnNumericChanged(threshold2Numeric, v => smartView.Threshold2 = v);
		hysteresisNumeric.ValueChanged += (s, e) => OnNumericChanged(hysteresisNumeric, v => smartView.Hysteresis = v);
		time1Numeric.ValueChanged += (s, e) => OnNumericChanged(time1Numeric, v => smartView.Time1 = v);
		time2Numeric.ValueChanged += (s, e) => OnNumericChanged(time2Numeric, v => smartView.Time2 = v);
		Controls.Add(diagramPictureBox);
		Controls.Add(descriptionLabel);
		Size = new Size(460, 240);
	}

	private Label AddLabel(string text, int row)
	{
		// Row y is 8 + row × 28, so row 3 (threshold) sits at 92.
		Label label = new Label { Text = text, Location = new Point(4, 8 + row * 28), Size = new Size(110, 20) };
		Controls.Add(label);
		return label;
	}

	private ComboBox AddCombo(Label label)
	{
		// Raised 3 px to line up with its label, so a label at 92 gives a box at 89.
		ComboBox box = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(116, label.Top - 3), Width = 120 };
		Controls.Add(box);
		return box;
	}

	private NumericUpDown AddNumeric(Label label, decimal min, decimal max)
	{
		// Every numeric shows three decimals.
		NumericUpDown numeric = new NumericUpDown { Minimum = min, Maximum = max, DecimalPlaces = 3, Location = new Point(116, label.Top - 3), Width = 120 };
		Controls.Add(numeric);
		return numeric;
	}

	private void OnNumericChanged(NumericUpDown numeric, Action<float> write)
	{
		// Ignores changes while binding or before a smart view is set.
		if (binding || smartView == null)
		{
			return;
		}
		// Writes the value first, then raises OnValueChanged with the same value.
		write((float)numeric.Value);
		OnValueChanged((float)numeric.Value);
	}

	/// <summary>
	/// Loads the controls from the host's values; events raised meanwhile are not written back.
	/// </summary>
	public void BindControls(bool reset)
	{
		if (smartView == null)
		{
			return;
		}
		binding = true;
		SetValue(threshold1Numeric, smartView.Threshold1);
		SetValue(threshold2Numeric, smartView.Threshold2);
		// Hysteresis is loaded only while its row is shown.
		if (hysteresisVisible)
		{
			SetValue(hysteresisNumeric, smartView.Hysteresis);
		}
		SetValue(time1Numeric, smartView.Time1);
		SetValue(time2Numeric, smartView.Time2);
		binding = false;
	}

	private static void SetValue(NumericUpDown numeric, float value)
	{
		// Clamped because a Value outside Minimum..Maximum throws, so 1500 V becomes 1000.
		numeric.Value = Math.Min(numeric.Maximum, Math.Max(numeric.Minimum, (decimal)value));
	}

	private void UpdateControlStates()
	{
		if (controlStateUpdatesSuspended)
		{
			return;
		}
		directionLabel.Visible = directionComboBox.Visible = directionVisible;
		conditionLabel.Visible = conditionComboBox.Visible = pwqTypeVisible;
		// Threshold 1 stays visible but is disabled when it is read-only or the view is disabled.
		threshold1Numeric.Enabled = Enabled && !threshold1Readonly;
		threshold2Label.Visible = threshold2Numeric.Visible = threshold2Visible;
		hysteresisLabel.Visible = hysteresisNumeric.Visible = hysteresisVisible;
		time1Label.Visible = time1Numeric.Visible = time1Visible;
		time2Label.Visible = time2Numeric.Visible = time2Visible;
	}
}
