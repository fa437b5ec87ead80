using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// The duty cycle measurement: the part of a cycle the signal spends high, in percent.
/// </summary>
internal class DutyCycleMeasurement : TimeMeasurementCommon
{
    public DutyCycleMeasurement()
        : base("MeasurementDutyCycle", "{288DE518-B683-48C8-AD81-384A1F4ECB05}")
    {
    }
}
