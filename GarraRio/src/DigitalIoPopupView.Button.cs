using System.Windows.Forms;

internal partial class DigitalIoPopupView
{
  private readonly PopupButton _popupButton;
  private readonly DigitalIoPopup _popup;

  /// <summary>
  /// The toolbar button dropping down a panel for each digital I/O line of the device
  /// </summary>
  public DigitalIoPopupView(IDeviceModel model, string text)
  {
    _popup = new DigitalIoPopup(this);
    foreach (IDigitalIo port in model.DigitalIoConfigs)
    {
      _popup.AddPanel(new DigitalIoPanel(port));
    }
    _popupButton = new PopupButton(text, _popup);
  }

  public ToolStripItem Button
  {
    get { return _popupButton; }
  }

  /// <summary>
  /// Shows the lines' current states
  /// </summary>
  public void RefreshChannels()
  {
    _popup.RefreshChannels();
  }
}
