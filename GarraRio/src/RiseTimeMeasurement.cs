using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// The rise time measurement: the time a rising edge takes from the lower to the upper threshold.
/// </summary>
internal class RiseTimeMeasurement : TimeMeasurementCommon
{
    public RiseTimeMeasurement()
        : base("MeasurementRiseTime", "{AFACD129-976C-45DB-9B82-C06701F58790}")
    {
        thresholdApplicable = true;
    }
}
