using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// The DC average measurement: the mean of the signal over whole cycles.
/// </summary>
internal class DcAverageMeasurement : TimeMeasurementCommon
{
    public DcAverageMeasurement()
        : base("MeasurementDCAverage", "{44BF426B-DFE1-47A9-A1D5-AC14A52FF31B}")
    {
        scopes = TrueAcVoltageMeasurement.GetMeasurementScopes();
        completeCycles = true;
    }
}
