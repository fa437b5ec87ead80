using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// Minimum value measurement, usable over the whole trace or between markers.
/// </summary>
internal class MinimumMeasurement : TimeMeasurementCommon
{
    public MinimumMeasurement()
        : base("MeasurementMinimum", "{2CC5F8B5-A1BE-4A7C-9294-3CDC564DF0A4}")
    {
        kind = MeasurementKind.Digital;
    }
}
