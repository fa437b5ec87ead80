using System;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// The duty cycle measurement: the part of a cycle the signal spends high, in percent.
/// </summary>
internal class DutyCycleMeasurement : MeasurementBase
{
    readonly Guid guid = new Guid("{288DE518-B683-48C8-AD81-384A1F4ECB05}");
    readonly string friendlyName;

    public DutyCycleMeasurement()
    {
        friendlyName = AppConfig.GetString(GetMeasurementName);
    }

    public string GetMeasurementName { get { return "MeasurementDutyCycle"; } }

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
