using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// The low pulse width measurement: the mean time the signal stays below its mid level.
/// </summary>
internal class LowPulseWidthMeasurement : TimeMeasurementCommon
{
    public LowPulseWidthMeasurement()
        : base("MeasurementLowPulseWidth", "{9B7B934B-0627-4276-96FD-DE6ECD55D8DB}")
    {
    }
}
