/*
 * A user control that edits a pair of values and two check-box flags through a serial-decoding
 * presenter, with a help dialog and an apply action. Text and check-box events write straight into
 * the presenter, and the Update methods copy presenter values back into the controls. The enable
 * rule is crossed: each text box is disabled, and shown empty, when the other value's source is a
 * DataSourceModel.
 */
namespace Velbebex.GarraRio
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    internal partial class SmartValueEditor : UserControl
    {
        private readonly SerialDecodingPresenter smartView;
        private IContainer components;
        private VisualCheckBox autoDetectCheckBox;
        private VisualCheckBox serialCheckBox;
        private ErrorProvider errorProvider;
        private ErrorProvider warningProvider;

        public SmartValueEditor(SerialDecodingPresenter smartView)
        {
            this.smartView = smartView;
            InitializeComponent();
            UpdateTitle();
        }

        /// <summary>
        /// OnHelpClick uses this dialog, so it must be set before help is clicked.
        /// </summary>
        public void SetHelpDialog(HelpForm dialog)
        {
            helpDialog = dialog;
        }

        public void SetValueText(string text)
        {
            valueLabel.Text = text;
            ClearErrors();
        }

        /// <summary>
        /// The raw text is passed on with each change, including partial input.
        /// </summary>
        private void OnFirstValueChanged(object sender, EventArgs e)
        {
            smartView.SetFirstValue(firstValueTextBox.Text);
        }

        private void OnSecondValueChanged(object sender, EventArgs e)
        {
            smartView.SetSecondValue(secondValueTextBox.Text);
        }

        private void OnAutoDetectCheckedChanged(object sender, EventArgs e)
        {
            smartView.SetAutoDetectEnabled(autoDetectCheckBox.Checked);
        }

        private void OnSerialCheckedChanged(object sender, EventArgs e)
        {
            smartView.SetSerialEnabled2(serialCheckBox.Checked);
        }

        /// <summary>
        /// Unlike the text editor's apply, this one marks the decoder as changed before applying
        /// the title.
        /// </summary>
        private void OnApplyClick(object sender, EventArgs e)
        {
            smartView.SetDecoderChanged(true);
            smartView.ApplyTitle();
        }

        /// <summary>
        /// The content is reloaded on every click, then the dialog is shown modally with this
        /// control as owner.
        /// </summary>
        private void OnHelpClick(object sender, EventArgs e)
        {
            helpDialog.LoadContent();
            helpDialog.ShowDialog(this);
        }

        private void UpdateTitle()
        {
            titleLabel.Text = smartView.GetTitle();
        }

        /// <summary>
        /// Call UpdateEnabledState first: a disabled box is cleared rather than filled.
        /// </summary>
        private void UpdateFirstValue()
        {
            if (firstValueTextBox.Enabled)
            {
                firstValueTextBox.Text = smartView.GetFirstValue().ToString();
            }
            else
            {
                firstValueTextBox.Text = string.Empty;
            }
        }

        private void UpdateSecondValue()
        {
            if (secondValueTextBox.Enabled)
            {
                secondValueTextBox.Text = smartView.GetSecondValue().ToString();
            }
            else
            {
                secondValueTextBox.Text = string.Empty;
            }
        }

        private void UpdateCheckBoxes()
        {
            autoDetectCheckBox.Checked = smartView.IsAutoDetectEnabled();
            serialCheckBox.Checked = smartView.IsSerialEnabled();
        }

        private void ClearErrors()
        {
            // An empty message removes the icon, so this clears both providers on the input
            // control and on both value boxes.
            errorProvider.SetError(inputControl, string.Empty);
            warningProvider.SetError(inputControl, string.Empty);
            errorProvider.SetError(firstValueTextBox, string.Empty);
            warningProvider.SetError(firstValueTextBox, string.Empty);
            errorProvider.SetError(secondValueTextBox, string.Empty);
            warningProvider.SetError(secondValueTextBox, string.Empty);
        }

        /// <summary>
        /// Each check needs a presenter. Without one, both boxes stay enabled. The first box
        /// depends on the second source and the second box on the first.
        /// </summary>
        private void UpdateEnabledState()
        {
            bool firstEnabled = true;
            if (smartView.DecoderPresenter() != null && smartView.SecondSource() != null && smartView.SecondSource().DataSource is DataSourceModel)
            {
                firstEnabled = false;
            }
            bool secondEnabled = true;
            if (smartView.DecoderPresenter() != null && smartView.FirstSource() != null && smartView.FirstSource().DataSource is DataSourceModel)
            {
                secondEnabled = false;
            }
            firstValueTextBox.Enabled = firstEnabled;
            secondValueTextBox.Enabled = secondEnabled;
        }
    }
}
