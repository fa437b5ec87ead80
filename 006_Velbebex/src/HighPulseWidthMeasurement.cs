using System;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// The high pulse width measurement: the mean time the signal stays above its mid level.
/// </summary>
internal class HighPulseWidthMeasurement : MeasurementBase
{
    readonly Guid guid = new Guid("{6CCFA7C6-447F-4AB5-9CE1-1F0E25E30100}");
    readonly string friendlyName;

    public HighPulseWidthMeasurement()
    {
        friendlyName = AppConfig.GetString(GetMeasurementName);
    }

    public string GetMeasurementName { get { return "MeasurementHighPulseWidth"; } }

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
