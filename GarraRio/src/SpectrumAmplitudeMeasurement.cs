/*
 * Configures a spectrum peak amplitude measurement with a UI name and a fixed Guid.
 */
using System;
using Velbebex.GarraRio;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// Spectrum peak amplitude measurement.
/// </summary>
internal class SpectrumAmplitudeMeasurement
    : SpectrumMeasurementCommon
{
    public SpectrumAmplitudeMeasurement()
        : base()
    {

        this.m_szuiName = "MeasurementSpectrumAmplitude";
        this.m_szMeasurementName = new Guid("{279B8530-58D7-4bd1-90A7-D536856A0EA0}");
        // Three scope flags are ORed together: the overall peak, the peak nearest marker 1 and the
        // peak nearest marker 2.
        this.m_Scope = MeasurementScope.AtPeak
            | MeasurementScope.PeakNearestMarker1
            | MeasurementScope.PeakNearestMarker2;

        this.MeasurementInit();
    }
}
