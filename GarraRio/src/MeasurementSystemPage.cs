/*
 * Preference page for choosing a measurement system. It lists each MeasurementSystem by resource
 * name, keeps the pending choice locally, and writes it to the shared MeasurementSystemSettings
 * only on Apply. Load must run first because it sets _defaults, which every other method uses.
 */
using System.Diagnostics;
using Velbebex.GarraRio.Dialogs.Preferences;

internal partial class MeasurementSystemPage : ChangeTrackedPage
{
    private MeasurementSystem _measurementSystem;
    private MeasurementSystemSettings _defaults;
    private readonly ChannelSettings _measurementSystemText;

    public void Load()
    {
        _defaults = MeasurementSystemSettings.Instance;
        _measurementSystem = _defaults.CurrentSystem;
        HasChanged = false;
        SetMeasurementSystem();
    }

    private void SetMeasurementSystem()
    {
        _view.Items().Clear();

        foreach (MeasurementSystem system in _defaults.AllSystems)
        {
            _view.Items().Add(_measurementSystemText.GetResourceString(system));
        }

        SetMeasurementSystem(_measurementSystem);
    }

    private void SetMeasurementSystem(MeasurementSystem system)
    {
        // HasChanged is raised only when the choice actually differs, so picking the current
        // system again leaves it false.
        if (_measurementSystem != system)
        {
            HasChanged = true;
            _measurementSystem = system;
        }

        _view.SetMeasurementSystem(_measurementSystemText.GetResourceString(_measurementSystem));
    }

    public override void Apply()
    {
        HasChanged = false;
        _defaults.CurrentSystem = _measurementSystem;
        Log.Write(TraceLevel.Info, "MeasurementSystem = " + _measurementSystem);
    }

    public override void Reset()
    {
        HasChanged = false;
        // Unlike Apply, this writes the stored default at once, so the page reports no pending
        // change afterwards.
        _defaults.ResetToDefault();
        _measurementSystem = _defaults.CurrentSystem;
        SetMeasurementSystem(_measurementSystem);
    }
}
