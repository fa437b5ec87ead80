/*
 * Configures a signal to noise ratio spectrum measurement over the whole trace, with a UI name and
 * a fixed Guid.
 */
using System;
using Velbebex.GarraRio;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// Signal to noise ratio measurement.
/// </summary>
internal class SnrMeasurement : SpectrumMeasurementCommon
{
    public SnrMeasurement()
        : base()
    {

        this.m_szuiName = "MeasurementSNR";
        this.m_szMeasurementName = new Guid("{87FE4440-C45F-4668-9040-687D6BD17D47}");
        this.m_Scope = MeasurementScope.WholeTrace;
        this.MeasurementInit();
    }

    public override bool RequiresHarmonicOptions
    {
        get
        {
            // Constant true, so this measurement always asks for harmonic options.
            return true;
        }
    }
}
