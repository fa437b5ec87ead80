using System;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// The peak-to-peak measurement: the maximum less the minimum.
/// </summary>
internal class PeakToPeakMeasurement : MeasurementBase
{
    readonly Guid guid = new Guid("{A3EBA37C-5758-4217-BF0C-73B68DC5A3A2}");
    readonly string friendlyName;

    public PeakToPeakMeasurement()
    {
        friendlyName = AppConfig.GetString(GetMeasurementName);
    }

    public string GetMeasurementName { get { return "MeasurementPeakToPeak"; } }

    public string Name { get { return GetMeasurementName; } }

    public string FriendlyName { get { return friendlyName; } }

    public Guid Guid { get { return guid; } }

    public MeasurementScope AvailableMeasurementScopes { get { return MaximumMeasurement.GetDefaultScopes(); } }

    public bool RequireCompleteCycles { get { return false; } }

    public bool ThresholdApplicable { get { return false; } }

    public bool LowpassApplicable { get { return false; } }

    public Type[] GetDependances { get { return null; } }

    public MeasurementKind MeasurementType { get { return MeasurementKind.Digital; } }
}
