namespace Velbebex.GarraRio
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Velbebex.GarraRio.SerialDecoding;

    internal partial class SmartTextEditor
    {
        private Label titleLabel;
        private Label valueLabel;
        private TextBox valueEditor;
        private TextBox thresholdEditor;
        private OptionComboBox selectionList;
        private Button applyControl;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            titleLabel = new Label();
            valueLabel = new Label();
            valueEditor = new TextBox();
            thresholdEditor = new TextBox();
            thresholdEditor.TextChanged += delegate { smartView.SetThreshold(thresholdEditor.Text); };
            selectionList = new OptionComboBox();
            applyControl = new Button();
            autoDetectCheckBox = new VisualCheckBox();
            serialCheckBox = new VisualCheckBox();
            errorProvider = new ErrorProvider(components);
            warningProvider = new ErrorProvider(components);
            titleLabel.AutoSize = true;
            valueLabel.AutoSize = true;
            applyControl.Text = "OK";
            applyControl.AutoSize = true;
            applyControl.Click += OnApplyClick;
            autoDetectCheckBox.AddCheckedChangedHandler(OnAutoDetectCheckedChanged);
            serialCheckBox.AddCheckedChangedHandler(OnSerialCheckedChanged);
            FlowLayoutPanel layout = new FlowLayoutPanel();
            layout.Dock = DockStyle.Fill;
            layout.Controls.AddRange(new Control[] { titleLabel, new Label { Text = "Bit rate", AutoSize = true }, valueEditor, selectionList, new Label { Text = "Threshold (V)", AutoSize = true }, thresholdEditor, autoDetectCheckBox, serialCheckBox, applyControl, valueLabel });
            Controls.Add(layout);
            AutoSize = true;
        }

        /// <summary>
        /// Lists the bit rates and selects the current one.
        /// </summary>
        private void UpdateThreshold()
        {
            thresholdEditor.Text = smartView.GetThreshold().ToString();
        }

        private void UpdateSelection()
        {
            selectionList.SetItems(smartView.GetBitRates());
            selectionList.SelectItem(smartView.GetValue());
        }

        /// <summary>
        /// Marks the value box and the list with the view model's auto-detection warnings.
        /// </summary>
        public void ApplyMessages()
        {
            ShowWarning(smartView.HighPower(), valueEditor);
            ShowWarning(smartView.SerialDecode(), selectionList);
        }

        private void ShowWarning(KeyValuePair<string, AutoDetectionMessageType> message, Control control)
        {
            warningProvider.SetError(control, message.Value == AutoDetectionMessageType.Warning ? message.Key : string.Empty);
        }

        /// <summary>
        /// The value box takes digits and a decimal point only.
        /// </summary>
        private void OnValueKeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '.' && e.KeyChar != ',')
                e.Handled = true;
        }
    }
}
