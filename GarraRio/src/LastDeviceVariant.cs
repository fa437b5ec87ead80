using Velbebex.Common.Dal;

/// <summary>
/// Sets the device variant that the program opens by default.
/// </summary>
internal static class LastDeviceVariant
{
    public static void Set(DeviceVariant device)
    {
        SettingsStore.GetInstance().SetValue("startupPreferenceSettings", "lastDeviceVariant", (int)device);
        SettingsStore.Save();
    }
}
