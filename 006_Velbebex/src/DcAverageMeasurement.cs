using System;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// The DC average measurement: the mean of the signal over whole cycles.
/// </summary>
internal class DcAverageMeasurement : MeasurementBase
{
    readonly Guid guid = new Guid("{44BF426B-DFE1-47A9-A1D5-AC14A52FF31B}");
    readonly string friendlyName;

    public DcAverageMeasurement()
    {
        friendlyName = AppConfig.GetString(GetMeasurementName);
    }

    public string GetMeasurementName { get { return "MeasurementDCAverage"; } }

    public string Name { get { return GetMeasurementName; } }

    public string FriendlyName { get { return friendlyName; } }

    public Guid Guid { get { return guid; } }

    public MeasurementScope AvailableMeasurementScopes { get { return TrueAcVoltageMeasurement.GetMeasurementScopes(); } }

    public bool RequireCompleteCycles { get { return true; } }

    public bool ThresholdApplicable { get { return false; } }

    public bool LowpassApplicable { get { return false; } }

    public Type[] GetDependances { get { return null; } }

    public MeasurementKind MeasurementType { get { return MeasurementKind.Numeric; } }
}
