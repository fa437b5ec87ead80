using System;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// Minimum value measurement, usable over the whole trace or between markers.
/// </summary>
internal class MinimumMeasurement : MeasurementBase
{
    readonly Guid guid = new Guid("{2CC5F8B5-A1BE-4A7C-9294-3CDC564DF0A4}");
    readonly string friendlyName;

    public MinimumMeasurement()
    {
        friendlyName = AppConfig.GetString(GetMeasurementName);
    }

    public string GetMeasurementName { get { return "MeasurementMinimum"; } }

    public string Name { get { return GetMeasurementName; } }

    public string FriendlyName { get { return friendlyName; } }

    public Guid Guid { get { return guid; } }

    public MeasurementScope AvailableMeasurementScopes { get { return MaximumMeasurement.GetDefaultScopes(); } }

    public bool RequireCompleteCycles { get { return false; } }

    public bool ThresholdApplicable { get { return false; } }

    public bool LowpassApplicable { get { return false; } }

    public Type[] GetDependances { get { return null; } }

    public MeasurementKind MeasurementType { get { return MeasurementKind.Digital; } }
}
