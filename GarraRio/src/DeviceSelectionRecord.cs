using Velbebex.Common.Dal;

/// <summary>
/// The device the user picked in the connect dialog, and whether the pick is offered at start.
/// </summary>
internal class DeviceSelectionRecord
{
    private static readonly StoredSetting<bool> ShowSerialNumberPrompt = new StoredSetting<bool>("showserialnumberprompt", "startupPreferenceSettings", false, null);
    private DeviceHandle2 selectedDevice;

    public DeviceHandle2 GetSelectedDevice()
    {
        return selectedDevice;
    }

    public void SetSelectedDevice(DeviceHandle2 device)
    {
        selectedDevice = device;
    }

    public bool GetShowSerialNumberPromptEnabled()
    {
        return ShowSerialNumberPrompt.Value;
    }

    public void SetShowSerialNumberPromptEnabled(bool enabled)
    {
        ShowSerialNumberPrompt.Value = enabled;
    }
}
