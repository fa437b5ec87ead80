internal partial class OperatingModeSettings
{
    /// <summary>
    /// Each setting's callback below calls RaiseChanged.
    /// </summary>
    public event ChangeHandler Changed;

    private OperatingModeSettings()
    {
        // Each setting is given its key, the shared "operatingmode" category, a default and a
        // callback. Only rpm and vehiclelibraryonsave default to false.
        spectrum = new StoredSetting<bool>("spectrum", "operatingmode", true, delegate { RaiseChanged(); });
        persistence = new StoredSetting<bool>("persistence", "operatingmode", true, delegate { RaiseChanged(); });
        zoomOverview = new StoredSetting<bool>("zoomoverview", "operatingmode", true, delegate { RaiseChanged(); });
        rpm = new StoredSetting<bool>("rpm", "operatingmode", false, delegate { RaiseChanged(); });
        triggerDelay = new StoredSetting<bool>("triggerdelay", "operatingmode", true, delegate { RaiseChanged(); });
        rapidTrigger = new StoredSetting<bool>("rapidtrigger", "operatingmode", true, delegate { RaiseChanged(); });
        vehicleLibrary = new StoredSetting<bool>("vehiclelibraryonsave", "operatingmode", false, delegate { RaiseChanged(); });
    }
}
