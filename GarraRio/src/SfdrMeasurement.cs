/*
 * Configures a spurious free dynamic range spectrum measurement with a UI name, a fixed Guid and a
 * whole-trace scope.
 */
using System;
using Velbebex.GarraRio;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// Spurious free dynamic range measurement.
/// </summary>
internal class SfdrMeasurement : SpectrumMeasurementCommon
{
    public SfdrMeasurement()
        : base()
    {

        this.m_szuiName = "MeasurementSFDR";
        this.m_szMeasurementName = new Guid("{E60FCE9E-D670-4087-AC32-92FE69A112AE}");
        this.m_Scope = MeasurementScope.WholeTrace;
        // Runs only after the name, Guid and scope have all been assigned.
        this.MeasurementInit();
    }

}
