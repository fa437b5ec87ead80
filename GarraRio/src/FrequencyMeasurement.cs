using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// The frequency measurement: whole cycles of the signal per second.
/// </summary>
internal class FrequencyMeasurement : TimeMeasurementCommon
{
    public FrequencyMeasurement()
        : base("MeasurementFrequency", "{C145F241-E769-47D6-9F97-BE963BDCE0FB}")
    {
    }
}
