using System;

internal partial class ChannelManager
{
  public Action ActiveChannelChangedCallback;

  /// <summary>
  /// A change of the window's device model may turn channels on or off, so the map is rebuilt.
  /// </summary>
  private void OnSetupChanged(CaptureWindow2 previousModel)
  {
    UpdateChannels(false);
  }

  private void ResetActiveChannel()
  {
    m_activeChannel = null;
    ActiveChannelChanged();
  }

  public void Dispose()
  {
    if (m_disposed)
      return;

    m_models.ModelChanged -= new DeviceModelSelector.ModelChangedHandler(OnSetupChanged);
    RemoveAllChannels();
    m_disposed = true;
  }
}
