using System;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// The cycle time measurement: the mean time of a whole cycle of the signal.
/// </summary>
internal class CycleTimeMeasurement : MeasurementBase
{
    readonly Guid guid = new Guid("{361BA38E-1E2C-4418-B201-D67A0E693E37}");
    readonly string friendlyName;

    public CycleTimeMeasurement()
    {
        friendlyName = AppConfig.GetString(GetMeasurementName);
    }

    public string GetMeasurementName { get { return "MeasurementCycleTime"; } }

    public string Name { get { return GetMeasurementName; } }

    public string FriendlyName { get { return friendlyName; } }

    public Guid Guid { get { return guid; } }

    public MeasurementScope AvailableMeasurementScopes { get { return MaximumMeasurement.GetDefaultScopes(); } }

    public bool RequireCompleteCycles { get { return false; } }

    public bool ThresholdApplicable { get { return false; } }

    public bool LowpassApplicable { get { return false; } }

    public Type[] GetDependances { get { return null; } }

    public MeasurementKind MeasurementType { get { return MeasurementKind.Numeric; } }
}
