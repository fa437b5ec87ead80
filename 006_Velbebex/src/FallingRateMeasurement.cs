using System;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// The falling rate measurement: the slope of the falling edges between the thresholds.
/// </summary>
internal class FallingRateMeasurement : MeasurementBase
{
    readonly Guid guid = new Guid("{C2DFCE3C-EC3F-479E-8D2C-7FF9D82D6A1B}");
    readonly string friendlyName;

    public FallingRateMeasurement()
    {
        friendlyName = AppConfig.GetString(GetMeasurementName);
    }

    public string GetMeasurementName { get { return "MeasurementFallingRate"; } }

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
