using System;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// The frequency measurement: whole cycles of the signal per second.
/// </summary>
internal class FrequencyMeasurement : MeasurementBase
{
    readonly Guid guid = new Guid("{C145F241-E769-47D6-9F97-BE963BDCE0FB}");
    readonly string friendlyName;

    public FrequencyMeasurement()
    {
        friendlyName = AppConfig.GetString(GetMeasurementName);
    }

    public string GetMeasurementName { get { return "MeasurementFrequency"; } }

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
