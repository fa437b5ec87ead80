/*
 * Configures an intermodulation distortion spectrum measurement with a UI name, a fixed Guid, and
 * a scope that covers both the whole trace and markers 1 and 2.
 */
using System;
using Velbebex.GarraRio;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// Intermodulation distortion measurement.
/// </summary>
internal class ImdMeasurement : SpectrumMeasurementCommon
{
    public ImdMeasurement()
        : base()
    {

        this.m_szuiName = "MeasurementIMD";
        this.m_szMeasurementName = new Guid("{ECAD060D-9FD6-4543-B2A3-57DFC97CBFD2}");
        this.m_Scope = MeasurementScope.WholeTrace | MeasurementScope.AtMarkers1and2;
        this.MeasurementInit();
    }


    public override string GetMeasurementName
    {
        get
        {
            // Repeats the text of m_szuiName as a literal, so editing one leaves the other
            // unchanged.
            return "MeasurementIMD";
        }
    }
}
