/// <summary>
/// The capture window's device side: reconnecting, saving and stopping.
/// </summary>
internal partial class CaptureWindow
{
  /// <summary>
  /// Raised with true when the device asks to be reconnected.
  /// </summary>
  public event ValueChangedHandler<bool> CaptureReconnect;

  /// <summary>
  /// Raised with the dirty state when it changes; false once the window is saved.
  /// </summary>
  public event TypedEventHandler<IDocumentWindow, bool> Saved
  {
    add
    {
      this.windowDirtyChanged += value;
    }
    remove
    {
      this.windowDirtyChanged -= value;
    }
  }

  /// <summary>
  /// The window was written to a file: it is no longer dirty.
  /// </summary>
  internal void OnSaved()
  {
    this.RaiseWindowDirtyChanged(false);
  }

  public void Stop()
  {
    this.deviceMonitor.Stop();
  }

  /// <summary>
  /// Restarts the device monitor, which opens the device again.
  /// </summary>
  public void Reconnect()
  {
    this.Stop();
    this.Start();
  }

  private void OnDeviceReconnectRequested(bool reconnect)
  {
    if (this.CaptureReconnect != null)
      this.CaptureReconnect(reconnect);
  }
}
