using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// The high pulse width measurement: the mean time the signal stays above its mid level.
/// </summary>
internal class HighPulseWidthMeasurement : TimeMeasurementCommon
{
    public HighPulseWidthMeasurement()
        : base("MeasurementHighPulseWidth", "{6CCFA7C6-447F-4AB5-9CE1-1F0E25E30100}")
    {
    }
}
