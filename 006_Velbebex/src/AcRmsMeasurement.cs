using System;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// The AC RMS measurement: the root mean square of the signal about its mean, over whole cycles.
/// </summary>
internal class AcRmsMeasurement : MeasurementBase
{
    readonly Guid guid = new Guid("{24949F90-78CB-419E-B62A-974DECBCC988}");
    readonly string friendlyName;

    public AcRmsMeasurement()
    {
        friendlyName = AppConfig.GetString(GetMeasurementName);
    }

    public string GetMeasurementName { get { return "MeasurementACRMS"; } }

    public string Name { get { return GetMeasurementName; } }

    public string FriendlyName { get { return friendlyName; } }

    public Guid Guid { get { return guid; } }

    public MeasurementScope AvailableMeasurementScopes { get { return TrueAcVoltageMeasurement.GetMeasurementScopes(); } }

    public bool RequireCompleteCycles { get { return true; } }

    public bool ThresholdApplicable { get { return false; } }

    public bool LowpassApplicable { get { return false; } }

    public Type[] GetDependances { get { return null; } }

    public MeasurementKind MeasurementType { get { return MeasurementKind.RMS; } }
}
