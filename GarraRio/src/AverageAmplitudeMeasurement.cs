using System;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// Spectrum average amplitude measurement: the mean of the bins, over the whole spectrum or between the markers.
/// </summary>
internal class AverageAmplitudeMeasurement : SpectrumMeasurementCommon
{
    public AverageAmplitudeMeasurement()
    {
        this.m_szuiName = "MeasurementAverageAmplitude";
        this.m_szMeasurementName = new Guid("{AF2875BB-F3C4-4898-A399-3516E38631F1}");
        this.m_Scope = MeasurementScope.WholeTrace | MeasurementScope.BetweenMarkers;
        this.MeasurementInit();
    }
}
