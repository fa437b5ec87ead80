/*
 * Builds the channel trigger settings controls and connects them to the controller.
 * InitializeComponent lays out labels and inputs in 28-pixel rows. SetUpViewConditions then sends
 * control changes to the controller. BindControls copies the controller's channel trigger
 * properties back into the controls. The binding flag mutes the handlers while BindControls sets
 * values, so filling the controls from the model never writes back into it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velbebex.Common.Dal;

internal partial class InputChannelSettingsPanel
{
    private Label labelThresholdMode;
    private ComboBox comboBoxThresholdMode;
    private Label labelDirection;
    private ComboBox comboBoxDirection;
    private Label labelThreshold1;
    private NumericUpDown numericThreshold1;
    private Label labelThreshold2;
    private Label labelThreshold2Caption;
    private NumericUpDown numericThreshold2;
    private Label labelHysteresis;
    private NumericUpDown numericHysteresis;
    /// <summary>
    /// True only inside BindControls.
    /// </summary>
    private bool binding;
    private bool threshold1Readonly;

    /// <summary>
    /// A label in row r sits at y 8 + 28r and a numeric at 5 + 28r, so row 2 gives 64 and 61. The
    /// combo boxes are placed by hand at rows 0 and 1.
    /// </summary>
    private void InitializeComponent()
    {
        labelThresholdMode = AddLabel("Mode", 0);
        comboBoxThresholdMode = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(110, 5), Width = 110 };
        comboBoxThresholdMode.Items.AddRange(new object[] { TriggerThresholdMode.Level, TriggerThresholdMode.Window });
        labelDirection = AddLabel("Direction", 1);
        comboBoxDirection = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(110, 33), Width = 110 };
        labelThreshold1 = AddLabel("Threshold (V)", 2);
        numericThreshold1 = AddNumeric(2, -1000, 1000);
        labelThreshold2 = AddLabel("Window", 3);
        labelThreshold2Caption = AddLabel("Threshold 2 (V)", 4);
        numericThreshold2 = AddNumeric(4, -1000, 1000);
        labelHysteresis = AddLabel("Hysteresis (%)", 5);
        numericHysteresis = AddNumeric(5, 0, 100);
        Controls.Add(comboBoxThresholdMode);
        Controls.Add(comboBoxDirection);
        Size = new Size(230, 180);
    }

    private Label AddLabel(string text, int row)
    {
        Label label = new Label { Text = text, Location = new Point(4, 8 + row * 28), Size = new Size(104, 20) };
        Controls.Add(label);
        return label;
    }

    private NumericUpDown AddNumeric(int row, decimal min, decimal max)
    {
        NumericUpDown numeric = new NumericUpDown { Minimum = min, Maximum = max, DecimalPlaces = 3, Location = new Point(110, 5 + row * 28), Width = 110 };
        Controls.Add(numeric);
        return numeric;
    }

    /// <summary>
    /// Control events go to the presenter and the source's properties, except while binding.
    /// </summary>
    private void SetUpViewConditions()
    {
        comboBoxThresholdMode.SelectionChangeCommitted += (s, e) =>
        {
            if (!binding && comboBoxThresholdMode.SelectedIndex >= 0)
            {
                controller.SetThresholdMode((TriggerThresholdMode)comboBoxThresholdMode.SelectedItem);
                controller.ModelUpdate();
            }
        };
        comboBoxDirection.SelectionChangeCommitted += (s, e) =>
        {
            if (!binding && comboBoxDirection.SelectedIndex >= 0)
            {
                controller.SetDirection(comboBoxDirection.SelectedIndex);
            }
        };
        // Each change writes straight to the controller's properties, converted from decimal to
        // float.
        numericThreshold1.ValueChanged += (s, e) => { if (!binding) controller.Properties.LevelVolts = (float)numericThreshold1.Value; };
        numericThreshold2.ValueChanged += (s, e) => { if (!binding) controller.Properties.UpperLevelVolts = (float)numericThreshold2.Value; };
        numericHysteresis.ValueChanged += (s, e) => { if (!binding) controller.Properties.Hysteresis = (float)numericHysteresis.Value; };
        controller.ModelUpdate();
    }

    public bool Threshold1Readonly
    {
        get { return threshold1Readonly; }
        set
        {
            threshold1Readonly = value;
            // This only disables the control. BindControls still sets its value.
            numericThreshold1.Enabled = !value;
        }
    }

    public void BindControls(bool reset)
    {
        binding = true;
        TriggerConfiguration.ChannelTrigger properties = controller.Properties;
        SetValue(numericThreshold1, properties.LevelVolts);
        SetValue(numericThreshold2, properties.UpperLevelVolts);
        // Hysteresis is copied only while visible. The mode and direction combo boxes are not
        // touched here.
        if (_hysteresisVisible)
        {
            SetValue(numericHysteresis, properties.Hysteresis);
        }
        binding = false;
    }

    private static void SetValue(NumericUpDown numeric, float value)
    {
        // Clamping keeps NumericUpDown from throwing on values outside its range. For example,
        // 1500 V becomes 1000, and a hysteresis of -2 becomes 0.
        numeric.Value = Math.Min(numeric.Maximum, Math.Max(numeric.Minimum, (decimal)value));
    }
}
