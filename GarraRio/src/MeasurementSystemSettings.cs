/*
 * Process-wide holder of the stored measurement system, reached through the single Instance. The
 * StoredSetting gets AnnounceChange as its callback, and AnnounceChange passes UsesMetric to
 * _changed when a handler is set.
 */
using System;
using System.Globalization;
using Velbebex.GarraRio.Dialogs.Preferences;

internal class MeasurementSystemSettings
{
    private readonly StoredSetting<MeasurementSystem> _measurementSystem;
    private ValueChangedHandler<bool> _changed;

    private MeasurementSystemSettings()
    {
        _measurementSystem = new StoredSetting<MeasurementSystem>("system", "measurementsystem", MeasurementSystem.SystemDefault, delegate { AnnounceChange(); });
    }

    public bool UsesMetric
    {
        get
        {
            // The result is metric when Metric is stored. It is also metric when the stored value
            // is the enum's zero value and the current region is metric. Any other stored value
            // gives false.
            return _measurementSystem.Value == MeasurementSystem.Metric ||
                   _measurementSystem.Value == default(MeasurementSystem) && RegionInfo.CurrentRegion.IsMetric;
        }
    }

    public MeasurementSystem CurrentSystem
    {
        get { return _measurementSystem.Value; }
        set { _measurementSystem.Value = value; }
    }

    public MeasurementSystem[] AllSystems
    {
        get { return (MeasurementSystem[])Enum.GetValues(typeof(MeasurementSystem)); }
    }

    public void ResetToDefault()
    {
        _measurementSystem.Reset();
    }

    private void AnnounceChange()
    {
        if (_changed != null)
        {
            _changed(UsesMetric);
        }
    }

    public static readonly MeasurementSystemSettings Instance = new MeasurementSystemSettings();
}
