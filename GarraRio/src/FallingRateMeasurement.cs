using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// The falling rate measurement: the slope of the falling edges between the thresholds.
/// </summary>
internal class FallingRateMeasurement : TimeMeasurementCommon
{
    public FallingRateMeasurement()
        : base("MeasurementFallingRate", "{C2DFCE3C-EC3F-479E-8D2C-7FF9D82D6A1B}")
    {
        thresholdApplicable = true;
    }
}
