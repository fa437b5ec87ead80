/*
 * Configures the percent form of total harmonic distortion as its own spectrum measurement over
 * the whole trace, with a separate UI name and Guid.
 */
using System;
using Velbebex.GarraRio;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// Total harmonic distortion measurement in percent.
/// </summary>
internal class ThdPercentMeasurement : SpectrumMeasurementCommon
{
    public ThdPercentMeasurement()
        : base()
    {

        this.m_szuiName = "MeasurementTHDPercent";
        this.m_szMeasurementName = new Guid("{02FEB5C4-68DF-47b5-AE88-865586520B0E}");
        this.m_Scope = MeasurementScope.WholeTrace;
        this.MeasurementInit();
    }

    public override bool RequiresHarmonicOptions
    {
        get
        {
            // Constant true, the same as the other harmonic measurements.
            return true;
        }
    }
}
