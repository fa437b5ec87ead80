using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// The peak-to-peak measurement: the maximum less the minimum.
/// </summary>
internal class PeakToPeakMeasurement : TimeMeasurementCommon
{
    public PeakToPeakMeasurement()
        : base("MeasurementPeakToPeak", "{A3EBA37C-5758-4217-BF0C-73B68DC5A3A2}")
    {
        kind = MeasurementKind.Digital;
    }
}
