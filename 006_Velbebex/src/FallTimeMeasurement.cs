using System;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// The fall time measurement: the time a falling edge takes from the upper to the lower threshold.
/// </summary>
internal class FallTimeMeasurement : MeasurementBase
{
    readonly Guid guid = new Guid("{12DC8301-F69F-4C40-8E60-55129B5347DB}");
    readonly string friendlyName;

    public FallTimeMeasurement()
    {
        friendlyName = AppConfig.GetString(GetMeasurementName);
    }

    public string GetMeasurementName { get { return "MeasurementFallTime"; } }

    public string Name { get { return GetMeasurementName; } }

    public string FriendlyName { get { return friendlyName; } }

    public Guid Guid { get { return guid; } }

    public MeasurementScope AvailableMeasurementScopes { get { return MaximumMeasurement.GetDefaultScopes(); } }

    public bool RequireCompleteCycles { get { return false; } }

    public bool ThresholdApplicable { get { return true; } }

    public bool LowpassApplicable { get { return false; } }

    public Type[] GetDependances { get { return null; } }

    public MeasurementKind MeasurementType { get { return MeasurementKind.Numeric; } }
}
