using System;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// The low pulse width measurement: the mean time the signal stays below its mid level.
/// </summary>
internal class LowPulseWidthMeasurement : MeasurementBase
{
    readonly Guid guid = new Guid("{9B7B934B-0627-4276-96FD-DE6ECD55D8DB}");
    readonly string friendlyName;

    public LowPulseWidthMeasurement()
    {
        friendlyName = AppConfig.GetString(GetMeasurementName);
    }

    public string GetMeasurementName { get { return "MeasurementLowPulseWidth"; } }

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
