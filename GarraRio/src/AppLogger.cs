/// <summary>
/// Gives access to the shared application settings.
/// </summary>
internal static class AppLogger
{
    private static AppSettings instance;
    private static readonly object syncRoot = new object();

    /// <summary>
    /// The shared settings, created on first use.
    /// </summary>
    public static AppSettings Instance
    {
        get
        {
            // The settings are created on the first read, and later reads return the stored
            // object.
            if (instance == null)
            {
                instance = new AppSettings();
            }
            return instance;
        }
    }

    /// <summary>
    /// Saves the settings at the end of the program and drops the shared object.
    /// </summary>
    public static void Shutdown()
    {
        if (instance != null)
        {
            SettingsStore.Save();
            instance = null;
        }
    }
}
