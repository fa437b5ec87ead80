using System.Windows.Forms;

/// <summary>
/// Contains the support methods for the digital I/O popup
/// </summary>
internal partial class DigitalIoPopupView
{
  #region Methods
  /// <summary>
  /// Opens the popup
  /// </summary>
  public void OpenPopup()
  {
    // The button is shown or hidden and enabled or disabled through its ToolStripItem base, while
    // ShowPopup opens this popup.
    _popupButton.ShowPopup();
  }

  /// <summary>
  /// Sets the visibility of the popup button
  /// </summary>
  /// <param name="visible">Set to true to make the button visible</param>
  public void SetVisible(bool visible)
  {
    ((ToolStripItem)_popupButton).Visible = visible;
  }

  /// <summary>
  /// Enables or disables the popup button
  /// </summary>
  /// <param name="enabled">Set to true to enable the button</param>
  public void SetEnabled(bool enabled)
  {
    ((ToolStripItem)_popupButton).Enabled = enabled;
  }

  /// <summary>
  /// Has no effect on this view
  /// </summary>
  /// <param name="placeholder">Ignored</param>
  public void SetPlaceholder(bool placeholder)
  {
  }
  #endregion
}
