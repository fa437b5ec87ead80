using System;
using System.ComponentModel;
using System.Windows.Forms;

/// <summary>
/// This is the UI control for the UART settings
/// </summary>
internal partial class SerialSettingsPanel : UserControl
{
  #region Fields
  /// <summary>
  /// The parent smart view for this control
  /// </summary>
  private readonly SerialDecoderSmartView _parentSmartView;
  /// <summary>
  /// Container for the control
  /// </summary>
  private System.ComponentModel.IContainer components = null;
  /// <summary>
  /// Toggle for automatic detection
  /// </summary>
  private VisualCheckBox _autoDetectToggle;
  /// <summary>
  /// Toggle for the interactive flag
  /// </summary>
  private VisualCheckBox _interactiveToggle;
  /// <summary>
  /// Error indicator
  /// </summary>
  private ErrorProvider _errorProvider;
  /// <summary>
  /// Alert indicator
  /// </summary>
  private ErrorProvider _alertProvider;
  #endregion

  #region Methods
  /// <summary>
  /// The constructor
  /// </summary>
  /// <param name="smartView">The parent smart view for this control</param>
  public SerialSettingsPanel(SerialDecoderSmartView smartView)
  {
    // store reference to the parent smart view
    _parentSmartView = smartView;

    // create the controls
    InitializeComponent();

    // show the protocol name
    DisplayProtocolName();
  }

  /// <summary>
  /// Attaches the settings dialog
  /// </summary>
  /// <param name="dialog">Reference to the dialog</param>
  public void SetSettingsDialog(UartSettingsDialog dialog)
  {
    // This must be called before RefreshAll or the detect handler runs. Both use the dialog
    // without a null check.
    _parameterWizardDialog = dialog;
  }

  /// <summary>
  /// Updates the display
  /// </summary>
  public void RefreshAll()
  {
    // This runs before DisplayBitRate because DisplayBitRate reads the Enabled state it sets.
    ToggleControlBox();

    // The handlers are detached while the displayed values are written, so setting Text does not
    // call back into the smart view as a user edit. Removing first also keeps exactly one
    // subscription when they are added back below.
    this._bitRate.KeyPress -= new KeyPressEventHandler(this.HandleBitRateChanged);
    this._bitRate.TextChanged -= new EventHandler(this.HandleBitRateChanged);
    this._dataLength.RemoveValueChangedHandler(new EventHandler(this.HandleDataLengthChanged));

    DisplayProtocolName();
    DisplayBitRate();
    DisplayThreshold();
    BindDataLength();
    BindToggles();

    this._bitRate.KeyPress += new KeyPressEventHandler(this.HandleBitRateChanged);
    this._bitRate.TextChanged += new EventHandler(this.HandleBitRateChanged);
    this._dataLength.AddValueChangedHandler(new EventHandler(this.HandleDataLengthChanged));

    _parameterWizardDialog.RefreshPages();
  }

  /// <summary>
  /// Sets the text label displayed to the user.
  /// </summary>
  /// <param name="message">The text to show.</param>
  public void ShowMessage(string message)
  {
    _messageLabel.Text = message;

    // A new message clears both error and alert markers on the bit rate and data length controls.
    ClearErrors();
  }

  /// <summary>
  /// Dispose of allocated resources
  /// </summary>
  /// <param name="disposing"></param>
  protected override void Dispose(bool disposing)
  {
    if (disposing && (components != null))
    {
      // Handlers are detached only when components is non-null, in the same branch that disposes
      // the container.
      this._bitRate.KeyPress -= new KeyPressEventHandler(this.HandleBitRateChanged);
      this._bitRate.TextChanged -= new EventHandler(this.HandleBitRateChanged);

      this._dataLength.RemoveValueChangedHandler(new EventHandler(this.HandleDataLengthChanged));

      this._detectAutomatically.Click -= new EventHandler(this.HandleDetectAutomatically);

      this._resetButton.Click -= new EventHandler(this.HandleResetClicked);

      this._autoDetectToggle.RemoveCheckedChangedHandler(new EventHandler(this.HandleAutoDetectChanged));
      this._interactiveToggle.RemoveCheckedChangedHandler(new EventHandler(this.HandleInteractiveChanged));

      components.Dispose();
    }
    base.Dispose(disposing);
  }

  private void HandleBitRateChanged(object sender, EventArgs e)
  {
    // This handler serves both KeyPress and TextChanged. The raw text is passed on unparsed.
    _parentSmartView.SetBitRate(_bitRate.Text);
  }

  private void HandleDataLengthChanged(object sender, EventArgs e)
  {
    _parentSmartView.SetDataLength(_dataLength.SelectedValue);
  }

  private void HandleAutoDetectChanged(object sender, EventArgs e)
  {
    _parentSmartView.SetAutoDetectEnabled(_autoDetectToggle.Checked);
  }

  private void HandleInteractiveChanged(object sender, EventArgs e)
  {
    _parentSmartView.SetValidationFlag(_interactiveToggle.Checked);
  }

  private void HandleResetClicked(object sender, EventArgs e)
  {
    _parentSmartView.ShowErrorAndReset();
  }

  private void HandleDetectAutomatically(object sender, EventArgs e)
  {
    _parameterWizardDialog.RefreshPages();
    _parameterWizardDialog.ShowDialog(this);
    // The panel shows the values the dialog left.
    RefreshAll();
  }

  /// <summary>
  /// Displays the protocol name
  /// </summary>
  private void DisplayProtocolName()
  {
    _protocolLabel.Text = _parentSmartView.ProtocolName;
  }

  /// <summary>
  /// Displays the bit rate
  /// </summary>
  private void DisplayBitRate()
  {
    // A disabled bit rate box shows empty text rather than the smart view's bit rate.
    if (this._bitRate.Enabled)
    {
      this._bitRate.Text = _parentSmartView.BitRate.ToString();
    }
    else
    {
      this._bitRate.Text = string.Empty;
    }
  }

  private void BindToggles()
  {
    _autoDetectToggle.Checked = _parentSmartView.AutoDetectEnabled;
    _interactiveToggle.Checked = _parentSmartView.IsInteractive;
  }

  /// <summary>
  /// Clears the error states of all controls
  /// </summary>
  private void ClearErrors()
  {
    _errorProvider.SetError(_bitRate, string.Empty);
    _alertProvider.SetError(_bitRate, string.Empty);
    _errorProvider.SetError(_dataLength, string.Empty);
    _alertProvider.SetError(_dataLength, string.Empty);
  }

  /// <summary>
  /// Enables the bit rate entry unless the channel is fed by a data source model.
  /// </summary>
  private void ToggleControlBox()
  {
    // The bit rate is enabled unless the channel's data source is a DataSourceModel. A missing
    // settings object or channel leaves it enabled.
    bool isControlBoxOk = true;
    if (_parentSmartView.Settings != null)
    {
      if (((DecoderSettingsBase)_parentSmartView.Settings).GetChannel() != null)
      {
        if (((DecoderSettingsBase)_parentSmartView.Settings).GetChannel().DataSource is DataSourceModel)
        {
          isControlBoxOk = false;
        }
      }
    }
    this._bitRate.Enabled = isControlBoxOk;
  }
  #endregion
}
