internal partial class DigitalIoPopup
{
  /// <summary>
  /// Adds the panel of one digital I/O line
  /// </summary>
  public void AddPanel(DigitalIoPanel panel)
  {
    _flowLayoutPanel.Controls.Add(panel);
  }
}
