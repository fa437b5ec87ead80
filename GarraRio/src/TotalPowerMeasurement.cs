using System;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// Spectrum total power measurement: the sum of the bins' powers, over the whole spectrum or between the markers.
/// </summary>
internal class TotalPowerMeasurement : SpectrumMeasurementCommon
{
    public TotalPowerMeasurement()
    {
        this.m_szuiName = "MeasurementTotalPower";
        this.m_szMeasurementName = new Guid("{93230F7E-815B-4BDF-9F85-63B392371682}");
        this.m_Scope = MeasurementScope.WholeTrace | MeasurementScope.BetweenMarkers;
        this.MeasurementInit();
    }
}
