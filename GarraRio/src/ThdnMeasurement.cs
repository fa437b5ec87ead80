/*
 * Configures a total harmonic distortion plus noise spectrum measurement over the whole trace,
 * with a UI name and a fixed Guid.
 */
using System;
using Velbebex.GarraRio;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// Total harmonic distortion plus noise measurement.
/// </summary>
internal class ThdnMeasurement : SpectrumMeasurementCommon
{
    public ThdnMeasurement()
        : base()
    {

        this.m_szuiName = "MeasurementTHDN";
        this.m_szMeasurementName = new Guid("{35D1A3F3-7407-4b75-BCE9-3A1FE5A33ECA}");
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
