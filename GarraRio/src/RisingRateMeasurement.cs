using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// The rising rate measurement: the slope of the rising edges between the thresholds.
/// </summary>
internal class RisingRateMeasurement : TimeMeasurementCommon
{
    public RisingRateMeasurement()
        : base("MeasurementRisingRate", "{D0339AFA-B6CD-4083-BCFA-DFAE75EDBD9B}")
    {
        thresholdApplicable = true;
    }
}
