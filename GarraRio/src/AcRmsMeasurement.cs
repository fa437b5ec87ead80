using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// The AC RMS measurement: the root mean square of the signal about its mean, over whole cycles.
/// </summary>
internal class AcRmsMeasurement : TimeMeasurementCommon
{
    public AcRmsMeasurement()
        : base("MeasurementACRMS", "{24949F90-78CB-419E-B62A-974DECBCC988}")
    {
        scopes = TrueAcVoltageMeasurement.GetMeasurementScopes();
        completeCycles = true;
        kind = MeasurementKind.RMS;
    }
}
