internal partial class OperatingModeSettings
{
    /// <summary>
    /// The one shared instance. RaiseChanged is static and raises Changed on it.
    /// </summary>
    public static readonly OperatingModeSettings Instance = new OperatingModeSettings();

    /// <summary>
    /// Each of the seven flags is a StoredSetting whose Value is read and written directly by its
    /// matching Get and Set pair.
    /// </summary>
    private readonly StoredSetting<bool> spectrum;

    private readonly StoredSetting<bool> persistence;

    private readonly StoredSetting<bool> zoomOverview;

    private readonly StoredSetting<bool> rpm;

    private readonly StoredSetting<bool> triggerDelay;

    private readonly StoredSetting<bool> rapidTrigger;

    private readonly StoredSetting<bool> vehicleLibrary;

    /// <summary>
    /// Checks for subscribers first, because invoking a null event delegate throws
    /// NullReferenceException.
    /// </summary>
    private static void RaiseChanged()
    {
        if (Instance.Changed != null)
        {
            Instance.Changed();
        }
    }

    public bool GetSpectrum()
    {
        return spectrum.Value;
    }

    public void SetSpectrum(bool setting)
    {
        spectrum.Value = setting;
    }

    public bool GetPersistence()
    {
        return persistence.Value;
    }

    public void SetPersistence(bool setting)
    {
        persistence.Value = setting;
    }

    public bool GetZoomOverview()
    {
        return zoomOverview.Value;
    }

    public void SetZoomOverview(bool setting)
    {
        zoomOverview.Value = setting;
    }

    public bool GetRpm()
    {
        return rpm.Value;
    }

    public void SetRpm(bool setting)
    {
        rpm.Value = setting;
    }

    public bool GetTriggerDelay()
    {
        return triggerDelay.Value;
    }

    public void SetTriggerDelay(bool setting)
    {
        triggerDelay.Value = setting;
    }

    public bool GetRapidTrigger()
    {
        return rapidTrigger.Value;
    }

    public void SetRapidTrigger(bool setting)
    {
        rapidTrigger.Value = setting;
    }

    public bool GetVehicleLibrary()
    {
        return vehicleLibrary.Value;
    }

    public void SetVehicleLibrary(bool setting)
    {
        vehicleLibrary.Value = setting;
    }

    /// <summary>
    /// Calls Reset on every one of the seven StoredSetting fields.
    /// </summary>
    public void ResetToDefaults()
    {
        spectrum.Reset();
        persistence.Reset();
        zoomOverview.Reset();
        rpm.Reset();
        rapidTrigger.Reset();
        triggerDelay.Reset();
        vehicleLibrary.Reset();
    }
}
