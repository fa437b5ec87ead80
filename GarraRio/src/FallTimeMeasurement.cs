using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// The fall time measurement: the time a falling edge takes from the upper to the lower threshold.
/// </summary>
internal class FallTimeMeasurement : TimeMeasurementCommon
{
    public FallTimeMeasurement()
        : base("MeasurementFallTime", "{12DC8301-F69F-4C40-8E60-55129B5347DB}")
    {
        thresholdApplicable = true;
    }
}
