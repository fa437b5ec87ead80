using System;
using System.Windows.Forms;

internal partial class SerialSettingsPanel
{
  private Label _protocolLabel;
  private Label _messageLabel;
  private TextBox _bitRate;
  private TextBox _threshold;
  private OptionComboBox _dataLength;
  private Button _detectAutomatically;
  private Button _resetButton;
  private UartSettingsDialog _parameterWizardDialog;

  private void InitializeComponent()
  {
    components = new System.ComponentModel.Container();
    _protocolLabel = new Label();
    _messageLabel = new Label();
    _bitRate = new TextBox();
    _bitRate.Name = "_bitRate";
    _threshold = new TextBox();
    _threshold.Name = "_threshold";
    _threshold.TextChanged += delegate { _parentSmartView.SetThreshold(_threshold.Text); };
    _dataLength = new OptionComboBox();
    _autoDetectToggle = new VisualCheckBox();
    _interactiveToggle = new VisualCheckBox();
    _detectAutomatically = new Button();
    _resetButton = new Button();
    _errorProvider = new ErrorProvider(components);
    _alertProvider = new ErrorProvider(components);
    FlowLayoutPanel layout = new FlowLayoutPanel();
    layout.Dock = DockStyle.Fill;
    layout.AutoSize = true;
    _protocolLabel.AutoSize = true;
    _messageLabel.AutoSize = true;
    _detectAutomatically.Text = "...";
    _detectAutomatically.AutoSize = true;
    _resetButton.Text = Velbebex.GarraRio.Properties.Resources.SerialSettingsResetText;
    _resetButton.AutoSize = true;
    _detectAutomatically.Click += new EventHandler(HandleDetectAutomatically);
    _resetButton.Click += new EventHandler(HandleResetClicked);
    _autoDetectToggle.AddCheckedChangedHandler(new EventHandler(HandleAutoDetectChanged));
    _interactiveToggle.AddCheckedChangedHandler(new EventHandler(HandleInteractiveChanged));
    layout.Controls.AddRange(new Control[] { _protocolLabel, NewLabel("Baud rate"), _bitRate, NewLabel("Threshold (V)"), _threshold, _dataLength, _autoDetectToggle, _interactiveToggle, _detectAutomatically, _resetButton, _messageLabel });
    Controls.Add(layout);
    AutoSize = true;
  }

  private static Label NewLabel(string text)
  {
    return new Label { Text = text, AutoSize = true, Padding = new Padding(0, 6, 0, 0) };
  }

  private void DisplayThreshold()
  {
    _threshold.Text = _parentSmartView.Threshold.ToString();
  }

  /// <summary>
  /// Lists the data bit counts the presenter offers and selects the current one.
  /// </summary>
  private void BindDataLength()
  {
    SerialSettingsPresenter front = _parentSmartView.Front;
    if (front == null)
      return;
    _dataLength.SetItems(front.DataBitOptions);
    _dataLength.SelectItem(front.DataBits);
  }

  public void RefreshLayout()
  {
    PerformLayout();
  }
}
