/// <summary>
/// Keeps four values in the startupPreferenceSettings section: a flag for remembering the last
/// device, and that device's element, variant and serial. Their defaults are false, -1, -1 and
/// empty. Each value is read and written through a StoredSetting wrapper created once in the static
/// constructor.
/// </summary>
internal static class LastDeviceSettings
{
    private static readonly StoredSetting<bool> _preference;
    private static readonly StoredSetting<int> _lastDeviceElement;
    private static readonly StoredSetting<int> _lastDeviceVariant;
    private static readonly StoredSetting<string> _lastDeviceSerial;

    static LastDeviceSettings()
    {
        _preference = new StoredSetting<bool>("remeberLastDevice", "startupPreferenceSettings", false, null);
        _lastDeviceElement = new StoredSetting<int>("lastDeviceElement", "startupPreferenceSettings", -1, null);
        _lastDeviceVariant = new StoredSetting<int>("lastDeviceVariant", "startupPreferenceSettings", -1, null);
        _lastDeviceSerial = new StoredSetting<string>("lastDeviceSerial", "startupPreferenceSettings", string.Empty, null);
    }

    /// <summary>
    /// Reverts all four settings to their defaults.
    /// </summary>
    public static void ResetAll()
    {
        _lastDeviceElement.Reset();
        _lastDeviceVariant.Reset();
        _lastDeviceSerial.Reset();
        _preference.Reset();
    }

    public static int GetLastElement()
    {
        return _lastDeviceElement.Value;
    }

    public static bool RememberLastDevice
    {
        get { return _preference.Value; }
        set { _preference.Value = value; }
    }
}
