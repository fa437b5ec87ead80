/*
 * Configures a total harmonic distortion spectrum measurement over the whole trace, with a UI name
 * and a fixed Guid.
 */
using System;
using Velbebex.GarraRio;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// Total harmonic distortion measurement.
/// </summary>
internal class ThdMeasurement : SpectrumMeasurementCommon
{
    public ThdMeasurement() : base()
    {
        this.m_szuiName = "MeasurementTHD";
        this.m_szMeasurementName = new Guid("{02FEB5C4-68DF-47b5-AE88-864486526B0E}");
        this.m_Scope = MeasurementScope.WholeTrace;

        this.MeasurementInit();
    }

    public override bool RequiresHarmonicOptions
    {
        get
        {
            // Constant true, so harmonic options are always requested.
            return true;
        }
    }
}
