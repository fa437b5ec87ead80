using System;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// The rising rate measurement: the slope of the rising edges between the thresholds.
/// </summary>
internal class RisingRateMeasurement : MeasurementBase
{
    readonly Guid guid = new Guid("{D0339AFA-B6CD-4083-BCFA-DFAE75EDBD9B}");
    readonly string friendlyName;

    public RisingRateMeasurement()
    {
        friendlyName = AppConfig.GetString(GetMeasurementName);
    }

    public string GetMeasurementName { get { return "MeasurementRisingRate"; } }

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
