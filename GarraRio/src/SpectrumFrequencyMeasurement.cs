/*
 * Configures a spectrum peak frequency measurement with a UI name, a fixed Guid and the same three
 * peak scopes as the amplitude measurement.
 */
using System;
using Velbebex.GarraRio;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// Spectrum peak frequency measurement.
/// </summary>
internal class SpectrumFrequencyMeasurement
    : SpectrumMeasurementCommon
{
    public SpectrumFrequencyMeasurement()
        : base()
    {

        this.m_szuiName = "MeasurementSpectrumFrequency";
        this.m_szMeasurementName = new Guid("{308B2CE2-5C98-4fba-AAE0-0256573CB988}");
        this.m_Scope = MeasurementScope.AtPeak
            | MeasurementScope.PeakNearestMarker1 
            | MeasurementScope.PeakNearestMarker2;
        this.MeasurementInit();
    }


    public override string GetMeasurementName
    {
        get
        {
            // Returns the field rather than a literal, so the result follows whatever m_szuiName
            // holds.
            return this.m_szuiName;
        }
    }
}
