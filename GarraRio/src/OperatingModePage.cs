/*
 * Each check box supplied by the caller feeds one pending bool through its own change handler.
 * Every handler then recomputes HasChanged by comparing all seven pending values with
 * OperatingModeSettings.Instance, so ticking a box and unticking it again clears the flag.
 * LoadSettings copies the stored values into the fields and the boxes. Apply writes every field
 * back and logs it, and Reset restores the defaults and then reloads. The stored values are read
 * on every comparison, so HasChanged reflects what is stored now, not a copy taken at load time.
 */
using System;
using System.Windows.Forms;

/// <summary>
/// Holds the pending state of each optional mode between the check boxes and OperatingModeSettings;
/// nothing is stored until Apply.
/// </summary>
internal class OperatingModePage : ChangeTrackedPage
{
    private readonly CheckBox persistenceCheckBox;

    private readonly CheckBox spectrumCheckBox;

    private readonly CheckBox zoomOverviewCheckBox;

    private readonly CheckBox rpmCheckBox;

    private readonly CheckBox triggerDelayCheckBox;

    private readonly CheckBox rapidTriggerCheckBox;

    /// <summary>
    /// This box's handler is attached through AddCheckedChangedHandler rather than a CheckedChanged
    /// event.
    /// </summary>
    private readonly VisualCheckBox vehicleLibraryCheckBox;

    /// <summary>
    /// Pending values, which may differ from the stored settings until Apply writes them.
    /// </summary>
    private bool spectrum;

    private bool persistence;

    private bool zoomOverview;

    private bool rpm;

    private bool triggerDelay;

    private bool rapidTrigger;

    private bool vehicleLibraryOnSave;

    /// <summary>
    /// Only stores the boxes and attaches handlers. The fields stay false until LoadSettings runs,
    /// so calling Apply first would store false for every mode.
    /// </summary>
    public OperatingModePage(CheckBox allowPersistence, CheckBox checkAllowSpectrum, CheckBox checkAllowZoomOverview, CheckBox checkAllowRPM,
              CheckBox checkAllowTriggerDelay, CheckBox checkAllowRapidTrigger, VisualCheckBox checkBoxShowVehicleLibraryOnSave)
    {
        persistenceCheckBox = allowPersistence;
        spectrumCheckBox = checkAllowSpectrum;
        zoomOverviewCheckBox = checkAllowZoomOverview;
        rpmCheckBox = checkAllowRPM;
        triggerDelayCheckBox = checkAllowTriggerDelay;
        rapidTriggerCheckBox = checkAllowRapidTrigger;
        vehicleLibraryCheckBox = checkBoxShowVehicleLibraryOnSave;
        spectrumCheckBox.CheckedChanged += this.OnSpectrumChanged;
        persistenceCheckBox.CheckedChanged += this.OnPersistenceChanged;
        zoomOverviewCheckBox.CheckedChanged += this.OnZoomOverviewChanged;
        rpmCheckBox.CheckedChanged += this.OnRpmChanged;
        triggerDelayCheckBox.CheckedChanged += this.OnTriggerDelayChanged;
        rapidTriggerCheckBox.CheckedChanged += this.OnRapidTriggerChanged;
        vehicleLibraryCheckBox.AddCheckedChangedHandler(this.OnVehicleLibraryChanged);
    }

    private void OnVehicleLibraryChanged(object sender, System.EventArgs e)
    {
        // The sender the VisualCheckBox passes must be a CheckBox, or this cast throws.
        vehicleLibraryOnSave = ((CheckBox)sender).Checked;
        // HasChanged reflects every box: it stays set while any box differs from the stored value.
        HasChanged = AnyModeDiffers();
    }

    /// <summary>
    /// Stops at the first mode that differs. For example, rpm stored as false with its box ticked
    /// returns true without checking the later modes.
    /// </summary>
    private bool AnyModeDiffers()
    {
        return spectrum != OperatingModeSettings.Instance.GetSpectrum()
            || persistence != OperatingModeSettings.Instance.GetPersistence()
            || zoomOverview != OperatingModeSettings.Instance.GetZoomOverview()
            || rpm != OperatingModeSettings.Instance.GetRpm()
            || triggerDelay != OperatingModeSettings.Instance.GetTriggerDelay()
            || rapidTrigger != OperatingModeSettings.Instance.GetRapidTrigger()
            || vehicleLibraryOnSave != OperatingModeSettings.Instance.GetVehicleLibrary();
    }

    private void OnRpmChanged(object sender, System.EventArgs e)
    {
        // Every handler follows the same two steps: record the box's value, then compare all modes
        // again rather than just this one.
        rpm = ((CheckBox)sender).Checked;
        HasChanged = AnyModeDiffers();
    }

    private void OnPersistenceChanged(object sender, System.EventArgs e)
    {
        persistence = ((CheckBox)sender).Checked;
        HasChanged = AnyModeDiffers();
    }

    private void OnSpectrumChanged(object sender, System.EventArgs e)
    {
        spectrum = ((CheckBox)sender).Checked;
        HasChanged = AnyModeDiffers();
    }

    private void OnZoomOverviewChanged(object sender, System.EventArgs e)
    {
        zoomOverview = ((CheckBox)sender).Checked;
        HasChanged = AnyModeDiffers();
    }

    private void OnTriggerDelayChanged(object sender, System.EventArgs e)
    {
        triggerDelay = ((CheckBox)sender).Checked;
        HasChanged = AnyModeDiffers();
    }

    private void OnRapidTriggerChanged(object sender, System.EventArgs e)
    {
        rapidTrigger = ((CheckBox)sender).Checked;
        HasChanged = AnyModeDiffers();
    }

    public void LoadSettings()
    {
        // Setting Checked below fires the change handlers; each field is assigned before its box's
        // handler runs, and HasChanged is cleared again once every field holds the stored value.
        HasChanged = false;
        // Each field is assigned before Checked is set, and CheckedChanged fires only when Checked
        // actually changes, so reloading an unchanged box raises nothing.
        spectrumCheckBox.Checked = spectrum = OperatingModeSettings.Instance.GetSpectrum();
        persistenceCheckBox.Checked = persistence = OperatingModeSettings.Instance.GetPersistence();
        zoomOverviewCheckBox.Checked = zoomOverview = OperatingModeSettings.Instance.GetZoomOverview();
        rpmCheckBox.Checked = rpm = OperatingModeSettings.Instance.GetRpm();
        triggerDelayCheckBox.Checked = triggerDelay = OperatingModeSettings.Instance.GetTriggerDelay();
        rapidTriggerCheckBox.Checked = rapidTrigger = OperatingModeSettings.Instance.GetRapidTrigger();
        vehicleLibraryCheckBox.Checked = vehicleLibraryOnSave = OperatingModeSettings.Instance.GetVehicleLibrary();
        // A handler fired partway through compares modes that are not yet reloaded, such as rpm
        // while spectrum is being set, and may leave HasChanged true; this line clears it.
        HasChanged = false;
    }

    /// <summary>
    /// Writes all seven modes whether or not they changed, then logs each one.
    /// </summary>
    public override void Apply()
    {
        // The seven writes happen in the order the check boxes were wired.
        OperatingModeSettings.Instance.SetSpectrum(spectrum);
        OperatingModeSettings.Instance.SetPersistence(persistence);
        OperatingModeSettings.Instance.SetZoomOverview(zoomOverview);
        OperatingModeSettings.Instance.SetRpm(rpm);
        OperatingModeSettings.Instance.SetTriggerDelay(triggerDelay);
        OperatingModeSettings.Instance.SetRapidTrigger(rapidTrigger);
        OperatingModeSettings.Instance.SetVehicleLibrary(vehicleLibraryOnSave);
        // After the writes, every field equals its stored value, so this matches what
        // AnyModeDiffers would now return.
        HasChanged = false;
        // Each log line reports the value just written: "Enabling" for true and "Disabling" for
        // false.
        Log.Write(System.Diagnostics.TraceLevel.Info, string.Format("Operating Mode Controller: {0} Spectrum", spectrum ? "Enabling" : "Disabling"));
        Log.Write(System.Diagnostics.TraceLevel.Info, string.Format("Operating Mode Controller: {0} Persistence", persistence ? "Enabling" : "Disabling"));
        Log.Write(System.Diagnostics.TraceLevel.Info, string.Format("Operating Mode Controller: {0} Zoom Overview", zoomOverview ? "Enabling" : "Disabling"));
        Log.Write(System.Diagnostics.TraceLevel.Info, string.Format("Operating Mode Controller: {0} RPM", rpm ? "Enabling" : "Disabling"));
        Log.Write(System.Diagnostics.TraceLevel.Info, string.Format("Operating Mode Controller: {0} Trigger Delay", triggerDelay ? "Enabling" : "Disabling"));
        Log.Write(System.Diagnostics.TraceLevel.Info, string.Format("Operating Mode Controller: {0} Rapid Trigger", rapidTrigger ? "Enabling" : "Disabling"));
        Log.Write(System.Diagnostics.TraceLevel.Info, string.Format("Operating Mode Controller: {0} Vehicle Library On Save", vehicleLibraryOnSave ? "Enabling" : "Disabling"));
    }

    /// <summary>
    /// Restores stored defaults and reloads the fields and the check boxes.
    /// </summary>
    public override void Reset()
    {
        // Once defaults are restored, LoadSettings pushes them into the boxes and ends with
        // HasChanged false, so nothing is pending after a reset.
        OperatingModeSettings.Instance.ResetToDefaults();
        LoadSettings();
    }
}
