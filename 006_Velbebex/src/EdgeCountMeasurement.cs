using System;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// The edge count measurement: how many times the signal crosses its mid level.
/// </summary>
internal class EdgeCountMeasurement : MeasurementBase
{
    readonly Guid guid = new Guid("{174C48F2-98E7-4429-8F78-F59966ADEC20}");
    readonly string friendlyName;

    public EdgeCountMeasurement()
    {
        friendlyName = AppConfig.GetString(GetMeasurementName);
    }

    public string GetMeasurementName { get { return "MeasurementEdgeCount"; } }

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
