using System;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// The rise time measurement: the time a rising edge takes from the lower to the upper threshold.
/// </summary>
internal class RiseTimeMeasurement : MeasurementBase
{
    readonly Guid guid = new Guid("{AFACD129-976C-45DB-9B82-C06701F58790}");
    readonly string friendlyName;

    public RiseTimeMeasurement()
    {
        friendlyName = AppConfig.GetString(GetMeasurementName);
    }

    public string GetMeasurementName { get { return "MeasurementRiseTime"; } }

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
