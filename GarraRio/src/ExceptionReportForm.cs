/*
 * Shows a fixed-size error dialog with the report text, and buttons to save it, open help and
 * delete the user's settings file. The send button passes work to the writer given through
 * SetConfigurator, which must be set before any click, and it closes the dialog with OK only when
 * that writer's CloseDialog is true. The settings controls are refreshed on load and after every
 * removal attempt.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Velbebex.GarraRio.Properties;

/// <summary>
/// Dialog window to handle application error reporting
/// </summary>
internal class ExceptionReportForm : Form
{
  private System.Windows.Forms.Label _errorLabel;
  private System.Windows.Forms.Label _generatedByLabel;
  private System.Windows.Forms.RichTextBox _reportTextBox;
  private System.Windows.Forms.Label _techSupportLabel;
  private System.ComponentModel.Container components;
  private System.Windows.Forms.Button _sendButton;
  private System.Windows.Forms.Button _helpButton;
  private System.Windows.Forms.Button _removeSettingsButton;
  private System.Windows.Forms.Label _labelRemoveSettings;
  private System.Windows.Forms.Label _labelNoSettings;
  private ExceptionReportWriter _reportGenerator;
  /// <summary>
  /// Default constructor
  /// </summary>
  public ExceptionReportForm()
  {
    InitializeComponent();

    SuspendLayout();
    // InitializeComponent turns scaling off, so switching to DPI scaling here, against a 96 DPI
    // design base, lets the layout grow on higher-DPI screens.
    AutoScaleMode = AutoScaleMode.Dpi;
    AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
    ResumeLayout();
  }

  /// <summary>
  /// Notifies a class to stop using a resource
  /// </summary>
  /// <param name="disposing">True when called from Dispose</param>
  protected override void Dispose(bool disposing)
  {
    if (disposing && components != null)
    {
      components.Dispose();
    }
    base.Dispose(disposing);
  }

  private void InitializeComponent()
  {
    System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(ExceptionReportForm));
    _errorLabel = new System.Windows.Forms.Label();
    _generatedByLabel = new System.Windows.Forms.Label();
    _reportTextBox = new System.Windows.Forms.RichTextBox();
    _techSupportLabel = new System.Windows.Forms.Label();
    _sendButton = new System.Windows.Forms.Button();
    _helpButton = new System.Windows.Forms.Button();
    _removeSettingsButton = new System.Windows.Forms.Button();
    _labelRemoveSettings = new System.Windows.Forms.Label();
    _labelNoSettings = new System.Windows.Forms.Label();
    SuspendLayout();
    // 
    // _errorLabel
    // 
    _errorLabel.AccessibleDescription = null;
    _errorLabel.AccessibleName = null;
    componentResourceManager.ApplyResources(_errorLabel, "label1");
    _errorLabel.Font = null;
    _errorLabel.Name = "label1";
    // 
    // _generatedByLabel
    // 
    _generatedByLabel.AccessibleDescription = null;
    _generatedByLabel.AccessibleName = null;
    componentResourceManager.ApplyResources(_generatedByLabel, "label2");
    _generatedByLabel.Font = null;
    _generatedByLabel.Name = "label2";
    // 
    // _reportTextBox
    // 
    _reportTextBox.AcceptsTab = true;
    _reportTextBox.AccessibleDescription = null;
    _reportTextBox.AccessibleName = null;
    componentResourceManager.ApplyResources(_reportTextBox, "reportTextBox");
    _reportTextBox.BackgroundImage = null;
    _reportTextBox.Font = null;
    _reportTextBox.Name = "reportTextBox";
    // 
    // _techSupportLabel
    // 
    _techSupportLabel.AccessibleDescription = null;
    _techSupportLabel.AccessibleName = null;
    componentResourceManager.ApplyResources(_techSupportLabel, "techSupportLabel");
    _techSupportLabel.Font = null;
    _techSupportLabel.Name = "techSupportLabel";
    // 
    // _sendButton
    // 
    _sendButton.AccessibleDescription = null;
    _sendButton.AccessibleName = null;
    componentResourceManager.ApplyResources(_sendButton, "_sendButton");
    _sendButton.BackgroundImage = null;
    _sendButton.Font = null;
    _sendButton.Name = "_sendButton";
    _sendButton.UseVisualStyleBackColor = true;
    _sendButton.Click += new System.EventHandler(SendButton_Click);
    // 
    // _helpButton
    // 
    _helpButton.AccessibleDescription = null;
    _helpButton.AccessibleName = null;
    componentResourceManager.ApplyResources(_helpButton, "_helpButton");
    _helpButton.BackgroundImage = null;
    _helpButton.Font = null;
    _helpButton.Name = "_helpButton";
    _helpButton.UseVisualStyleBackColor = true;
    _helpButton.Click += new System.EventHandler(helpButton_Click);
    // 
    // _removeSettingsButton
    // 
    _removeSettingsButton.AccessibleDescription = null;
    _removeSettingsButton.AccessibleName = null;
    componentResourceManager.ApplyResources(_removeSettingsButton, "_removeSettingsButton");
    _removeSettingsButton.BackgroundImage = null;
    _removeSettingsButton.Font = null;
    _removeSettingsButton.Name = "_removeSettingsButton";
    _removeSettingsButton.UseVisualStyleBackColor = true;
    _removeSettingsButton.Click += new System.EventHandler(_removeSettingsButton_Click);
    // 
    // _labelRemoveSettings
    // 
    _labelRemoveSettings.AccessibleDescription = null;
    _labelRemoveSettings.AccessibleName = null;
    componentResourceManager.ApplyResources(_labelRemoveSettings, "_labelRemoveSettings");
    _labelRemoveSettings.Font = null;
    _labelRemoveSettings.Name = "_labelRemoveSettings";
    // 
    // _labelNoSettings
    // 
    _labelNoSettings.AccessibleDescription = null;
    _labelNoSettings.AccessibleName = null;
    componentResourceManager.ApplyResources(_labelNoSettings, "_labelNoSettings");
    _labelNoSettings.Font = null;
    _labelNoSettings.Name = "_labelNoSettings";
    // 
    // ExceptionReport
    // 
    AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
    AccessibleDescription = null;
    AccessibleName = null;
    componentResourceManager.ApplyResources(this, "$this");
    BackgroundImage = null;
    Controls.Add(_removeSettingsButton);
    Controls.Add(_labelNoSettings);
    Controls.Add(_labelRemoveSettings);
    Controls.Add(_helpButton);
    Controls.Add(_sendButton);
    Controls.Add(_techSupportLabel);
    Controls.Add(_reportTextBox);
    Controls.Add(_generatedByLabel);
    Controls.Add(_errorLabel);
    Font = null;
    FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
    Icon = null;
    MaximizeBox = false;
    MinimizeBox = false;
    Name = "ExceptionReport";
    ResumeLayout(false);
    PerformLayout();

  }

  /// <summary>
  /// Provides a report generator for the reporting dialog
  /// </summary>
  /// <param name="reportGenerator">Behavioral implementation of report generation</param>
  internal void SetConfigurator(ExceptionReportWriter reportGenerator)
  {
    _reportGenerator = reportGenerator;
  }

  /// <summary>
  /// Retrieves the report
  /// </summary>
  public string ReportText
  {
    get
    {
      return _reportTextBox.Text;
    }
  }

  private void SendButton_Click(object sender, EventArgs e)
  {
    _reportGenerator.ConfigureReport();

    // A writer whose CloseDialog stays false, such as one whose save dialog was cancelled, leaves
    // the form open so the user can try again.
    if (_reportGenerator.CloseDialog)
      DialogResult = DialogResult.OK;
  }

  protected override void OnHelpRequested(HelpEventArgs hevent)
  {
    base.OnHelpRequested(hevent);
    // Marking the event handled stops it from being passed on, so only this dialog's help topic
    // opens.
    hevent.Handled = true;

    ShowHelp();
  }

  private void helpButton_Click(object sender, EventArgs e)
  {
    ShowHelp();
  }

  private static void ShowHelp()
  {
    HelpService.ShowHelp(HelpNavigator.Topic, "ApplicationErrorDialog.htm");
  }

  private void UpdateRemoveSettingsUi()
  {
    // True while either the primary or the fallback settings file exists.
    bool overwritableSettingExists = SettingsPaths.SettingsExist;
    _labelRemoveSettings.Visible = overwritableSettingExists;
    _removeSettingsButton.Enabled = overwritableSettingExists;
    _labelNoSettings.Visible = !overwritableSettingExists;
  }

  private void _removeSettingsButton_Click(object sender, EventArgs e)
  {
    try
    {
      // Only the primary file is deleted here; access and IO failures are shown in a message box
      // instead of escaping the handler.
      File.Delete(SettingsPaths.PrimarySettingsPath);
    }
    catch (UnauthorizedAccessException)
    {
      MessageBox.Show(this, string.Format(Resources.settingRemovalNoAdminRights, Path.GetFileName(SettingsPaths.PrimarySettingsPath)) + "\r\n\r\n" + Resources.closeSyroVexApp, Resources.applicationDirectoryBrwsr, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }
    catch (IOException)
    {
      MessageBox.Show(this, string.Format(Resources.settingRemovalNoAdminRights, Path.GetFileName(SettingsPaths.PrimarySettingsPath)) + "\r\n\r\n" + Resources.syroVexCannotDelete, Resources.applicationDirectoryBrwsr, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }
    // SettingsExist also counts the fallback file, so the button can stay enabled even after a
    // successful delete.
    UpdateRemoveSettingsUi();
  }

  protected override void OnLoad(EventArgs e)
  {
    // Refreshing before base.OnLoad means Load event handlers already see the settings controls in
    // their final state.
    UpdateRemoveSettingsUi();
    base.OnLoad(e);
  }
}
