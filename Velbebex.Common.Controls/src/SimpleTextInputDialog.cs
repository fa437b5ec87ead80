/*
 * A DialogBase with a label and one text box, showing only OK and Cancel. OK accepts the text
 * unless it appears in an optional list of rejected entries. In that case an error icon appears
 * beside OK and the dialog stays open.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

public class SimpleTextInputDialog : DialogBase
{
    public SimpleTextInputDialog()
    {
        InitializeComponent();

        GetOkButton().Click += OkButtonClick;
    }

    public string GetLabelText()
    {
        return m_Label.Text;
    }

    public void SetLabelText(string value)
    {
        m_Label.Text = value;
    }

    public string GetInputText()
    {
        return m_TextBox.Text;
    }

    public void SetInputText(string value)
    {
        m_TextBox.Text = value;
    }

    /// <summary>
    /// A null or empty list turns the check off. Matching uses List.Contains, so it is exact and
    /// case-sensitive.
    /// </summary>
    public void SetValidation(List<string> invalidEntries, string errorText)
    {
        m_InvalidEntries = invalidEntries;
        m_ErrorText = errorText;
    }

    protected override void OnLoad(System.EventArgs e)
    {
        base.OnLoad(e);

        //---------------//
        // Center dialog //
        //---------------//

        if (Owner != null)
        {
            Icon = Owner.Icon;
        }

        CenterToParent();

        // The preset text is selected so typing replaces it.
        m_TextBox.SelectAll();
    }

    private void OkButtonClick(object sender, System.EventArgs e)
    {
        if (m_InvalidEntries == null || m_InvalidEntries.Count <= 0)
        {
            DialogResult = DialogResult.OK;
            Close();
            return;
        }

        // A rejected entry shows the stored error text and leaves DialogResult and the dialog
        // open.
        if (m_InvalidEntries.Contains(m_TextBox.Text))
        {
            SetError(m_ErrorText);
        }
        else
        {
            // An empty string clears any error shown by an earlier rejected attempt.
            SetError("");

            DialogResult = DialogResult.OK;
            Close();
        }
    }

    private void SetError(string error)
    {
        m_ErrorProvider.SetError(GetOkButton(), error);
        // The error icon is placed just left of the OK button.
        m_ErrorProvider.SetIconAlignment(GetOkButton(), ErrorIconAlignment.MiddleLeft);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    #region Designer

    [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults")]
    private void InitializeComponent()
    {
        components = new Container();
        m_TextBox = new TextBox();
        m_Label = new Label();
        m_ErrorProvider = new ErrorProvider(components);

        mainPanel.SuspendLayout();
        ((ISupportInitialize)m_ErrorProvider).BeginInit();
        SuspendLayout();
        //
        mainPanel.Controls.Add(m_Label);
        mainPanel.Controls.Add(m_TextBox);
        mainPanel.Size = new System.Drawing.Size(227, 60);
        // 
        // m_textBox
        // 
        m_TextBox.Location = new System.Drawing.Point(12, 31);
        m_TextBox.Name = "_textBox";
        m_TextBox.Size = new System.Drawing.Size(203, 20);
        m_TextBox.TabIndex = 2;
        // 
        // m_label
        // 
        m_Label.Location = new System.Drawing.Point(12, 12);
        m_Label.Name = "_label";
        m_Label.Size = new System.Drawing.Size(78, 13);
        m_Label.TabIndex = 3;
        m_Label.Text = @"{Text box label}";
        // 
        // m_errorProvider
        // 
        m_ErrorProvider.ContainerControl = this;
        // 
        // SimpleTextInputDialog
        //
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.None;
        SetCancelVisible(true);
        ClientSize = new System.Drawing.Size(227, 100);
        SetApplyVisible(false);
        SetHelpVisible(false);
        Name = "SimpleTextInputDialog";
        ShowIcon = false;
        SizeGripStyle = SizeGripStyle.Hide;
        Text = @"{SimpleTextInputDialog}";
        mainPanel.ResumeLayout(false);
        mainPanel.PerformLayout();
        ((ISupportInitialize)m_ErrorProvider).EndInit();
        ResumeLayout(false);
    }

    #endregion

    #region Data

    /// <summary>
    /// Container that owns the ErrorProvider; Dispose releases it.
    /// </summary>
    private IContainer components;
    private TextBox m_TextBox;
    private Label m_Label;
    private List<string> m_InvalidEntries;
    private string m_ErrorText;
    private ErrorProvider m_ErrorProvider;

    #endregion
}
