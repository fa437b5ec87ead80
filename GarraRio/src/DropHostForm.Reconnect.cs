/// <summary>
/// The main window reconnects the devices of its document windows.
/// </summary>
internal partial class DropHostForm
{
    partial void ReconnectDevices()
    {
        InterfaceManager.Reconnect();
    }
}
