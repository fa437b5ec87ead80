/*
 * A user control that edits one value, a selection and two check-box flags of a serial-decoding
 * settings view model. Edits flow from control events straight into the view model setters.
 * RebindControls pulls the model's current values back into the controls. While it refreshes, the
 * value and selection handlers are detached, so writing model values into those controls does not
 * come back as new edits. The value editor is disabled and shown empty when the auto-detector's
 * channel reads from a DataSourceModel.
 */
namespace Velbebex.GarraRio
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    internal partial class SmartTextEditor : UserControl
    {
        private readonly SerialDecodingSettingsViewModel smartView;
        private IContainer components;
        private VisualCheckBox autoDetectCheckBox;
        private VisualCheckBox serialCheckBox;
        private ErrorProvider errorProvider;
        private ErrorProvider warningProvider;

        /// <summary>
        /// Only the title is filled at construction; the other controls keep their initial values
        /// until RebindControls runs.
        /// </summary>
        public SmartTextEditor(SerialDecodingSettingsViewModel smartView)
        {
            this.smartView = smartView;
            InitializeComponent();
            UpdateTitle();
        }

        /// <summary>
        /// The enabled state is computed first because UpdateValue reads it to choose between
        /// showing the model value and clearing the box. Handlers are removed before the refresh
        /// and added back after it; a refresh step placed outside that window would echo into the
        /// model.
        /// </summary>
        public void RebindControls()
        {
            UpdateEnabledState();
            valueEditor.KeyPress -= OnValueKeyPress;
            valueEditor.TextChanged -= OnValueTextChanged;
            selectionList.RemoveValueChangedHandler(OnSelectionChanged);
            UpdateTitle();
            UpdateValue();
            UpdateSelection();
            UpdateThreshold();
            UpdateCheckBoxes();
            valueEditor.KeyPress += OnValueKeyPress;
            valueEditor.TextChanged += OnValueTextChanged;
            selectionList.AddValueChangedHandler(OnSelectionChanged);
        }

        /// <summary>
        /// Also clears every error and warning mark, so a new label never shows next to stale
        /// validation icons.
        /// </summary>
        public void SetValueText(string text)
        {
            valueLabel.Text = text;
            ClearErrors();
        }

        /// <summary>
        /// Handlers are detached only when disposing with a non-null container; base.Dispose runs
        /// in every case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                valueEditor.KeyPress -= OnValueKeyPress;
                valueEditor.TextChanged -= OnValueTextChanged;
                selectionList.RemoveValueChangedHandler(OnSelectionChanged);
                autoDetectCheckBox.RemoveCheckedChangedHandler(OnAutoDetectCheckedChanged);
                serialCheckBox.RemoveCheckedChangedHandler(OnSerialCheckedChanged);
                applyControl.Click -= OnApplyClick;
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each text change is passed to the model as the raw string, including partial input while
        /// it is being typed.
        /// </summary>
        private void OnValueTextChanged(object sender, EventArgs e)
        {
            smartView.SetValue(valueEditor.Text);
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            smartView.SetSelection(selectionList.GetSelectedItem());
        }

        private void OnAutoDetectCheckedChanged(object sender, EventArgs e)
        {
            smartView.SetAutoDetectEnabled(autoDetectCheckBox.Checked);
        }

        private void OnSerialCheckedChanged(object sender, EventArgs e)
        {
            smartView.SetSerialEnabledFlag(serialCheckBox.Checked);
        }

        private void OnApplyClick(object sender, EventArgs e)
        {
            smartView.ApplyTitle();
        }

        private void UpdateTitle()
        {
            titleLabel.Text = smartView.GetTitle();
        }

        private void UpdateValue()
        {
            // A disabled editor shows empty text instead of the model value.
            if (valueEditor.Enabled)
            {
                valueEditor.Text = smartView.GetValue().ToString();
            }
            else
            {
                valueEditor.Text = string.Empty;
            }
        }

        private void UpdateCheckBoxes()
        {
            autoDetectCheckBox.Checked = smartView.IsAutoDetectEnabled();
            serialCheckBox.Checked = smartView.IsSerialEnabled();
        }

        private void ClearErrors()
        {
            // An empty message removes the provider's icon, so this clears both error and warning
            // marks on both inputs.
            errorProvider.SetError(valueEditor, string.Empty);
            warningProvider.SetError(valueEditor, string.Empty);
            errorProvider.SetError(selectionList, string.Empty);
            warningProvider.SetError(selectionList, string.Empty);
        }

        /// <summary>
        /// Disables value entry only when the auto-detector exists, has a channel, and that
        /// channel's data source is a DataSourceModel. Every other case leaves the editor enabled.
        /// </summary>
        private void UpdateEnabledState()
        {
            bool enabled = true;
            if (smartView.AutoDetector() != null && ((DecoderSettingsBase)smartView.AutoDetector()).GetChannel() != null && ((DecoderSettingsBase)smartView.AutoDetector()).GetChannel().DataSource is DataSourceModel)
            {
                enabled = false;
            }
            valueEditor.Enabled = enabled;
        }
    }
}
