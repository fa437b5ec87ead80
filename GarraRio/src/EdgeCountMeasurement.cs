using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// The edge count measurement: how many times the signal crosses its mid level.
/// </summary>
internal class EdgeCountMeasurement : TimeMeasurementCommon
{
    public EdgeCountMeasurement()
        : base("MeasurementEdgeCount", "{174C48F2-98E7-4429-8F78-F59966ADEC20}")
    {
    }
}
