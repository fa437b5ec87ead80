namespace Velbebex.GarraRio
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Velbebex.GarraRio.SerialDecoding;

    internal partial class SmartValueEditor
    {
        private Label titleLabel;
        private Label valueLabel;
        private TextBox firstValueTextBox;
        private TextBox secondValueTextBox;
        private Button inputControl;
        private Button helpButton;
        private HelpForm helpDialog;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            titleLabel = new Label();
            valueLabel = new Label();
            firstValueTextBox = new TextBox();
            secondValueTextBox = new TextBox();
            inputControl = new Button();
            helpButton = new Button();
            autoDetectCheckBox = new VisualCheckBox();
            serialCheckBox = new VisualCheckBox();
            errorProvider = new ErrorProvider(components);
            warningProvider = new ErrorProvider(components);
            titleLabel.AutoSize = true;
            valueLabel.AutoSize = true;
            inputControl.Text = "OK";
            inputControl.AutoSize = true;
            helpButton.Text = "?";
            helpButton.AutoSize = true;
            inputControl.Click += OnApplyClick;
            helpButton.Click += OnHelpClick;
            autoDetectCheckBox.AddCheckedChangedHandler(OnAutoDetectCheckedChanged);
            serialCheckBox.AddCheckedChangedHandler(OnSerialCheckedChanged);
            AttachValueHandlers();
            FlowLayoutPanel layout = new FlowLayoutPanel();
            layout.Dock = DockStyle.Fill;
            layout.Controls.AddRange(new Control[] { titleLabel, new Label { Text = "Clock", AutoSize = true }, firstValueTextBox, new Label { Text = "Data", AutoSize = true }, secondValueTextBox, autoDetectCheckBox, serialCheckBox, inputControl, helpButton, valueLabel });
            Controls.Add(layout);
            AutoSize = true;
        }

        private void AttachValueHandlers()
        {
            firstValueTextBox.TextChanged += OnFirstValueChanged;
            secondValueTextBox.TextChanged += OnSecondValueChanged;
        }

        private void DetachValueHandlers()
        {
            firstValueTextBox.TextChanged -= OnFirstValueChanged;
            secondValueTextBox.TextChanged -= OnSecondValueChanged;
        }

        /// <summary>
        /// Shows the presenter's values with the value handlers detached, so they are not taken as edits.
        /// </summary>
        public void RebindControls()
        {
            UpdateEnabledState();
            DetachValueHandlers();
            UpdateTitle();
            UpdateFirstValue();
            UpdateSecondValue();
            UpdateCheckBoxes();
            AttachValueHandlers();
        }

        /// <summary>
        /// Marks the inputs with the presenter's auto-detection warnings.
        /// </summary>
        public void ApplyMessages()
        {
            ShowWarning(smartView.HighPower(), firstValueTextBox);
            ShowWarning(smartView.SerialDecode(), secondValueTextBox);
            ShowWarning(smartView.ThirdMessage(), inputControl);
        }

        private void ShowWarning(KeyValuePair<string, AutoDetectionMessageType> message, Control control)
        {
            warningProvider.SetError(control, message.Value == AutoDetectionMessageType.Warning ? message.Key : string.Empty);
        }
    }
}
