/*
 * Defines three spectral measurements, SFDR, SINAD and SNR, as MeasurementBase subclasses. Each
 * constructor sets a name key, a fixed GUID and a whole-trace default scope before calling init.
 * SINAD and SNR also report that they need harmonic options, while SFDR keeps the base behaviour.
 */
using System;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;
using Velbebex.GarraRio.Common;
using Velbebex.GarraRio.ProcessingBlocks;
using System.Windows.Forms;
using Velbebex.GarraRio.ProcessingBlocks.Renderers;
using Velbebex.GarraRio.PerChannelDataDictionaries;

class SfdrMeasurement : MeasurementBase
{
    public SfdrMeasurement()
    {
        this.mName = "MeasurementSFDR";
        this.mGuid = new Guid("{E60FCE9E-D670-4087-AC32-92FE69A112AE}");
        this.defaultConfig_scope = MeasurementScope.WholeTrace;

        this.init();
    }
    
}
class SinadMeasurement : MeasurementBase
{
    public SinadMeasurement()
    {
        this.mName = "MeasurementSINAD";
        this.mGuid = new Guid("{A553B9EB-4736-40ba-B3F6-8C8752769C4A}");
        this.defaultConfig_scope = MeasurementScope.WholeTrace;

        this.init();
    }

    /// <summary>
    /// Combines two values as a root sum of squares, so sd = 3 and sp = 4 give 5. Signs drop out
    /// because both values are squared.
    /// </summary>
    private static double combinedDistortion(double sd, double sp)
    {
        return Math.Sqrt(sd * sd + sp * sp);
    }

    public override bool RequiresHarmonicOptions
    {
        get
        {
            return true;
        }
    }
   
}
class SnrMeasurement : MeasurementBase
{
    public SnrMeasurement()
    {
        this.mName = "MeasurementSNR";
        this.mGuid = new Guid("{87FE4440-C45F-4668-9040-687D6BD17D47}");
        this.defaultConfig_scope = MeasurementScope.WholeTrace;

        this.init();
    }
    public override bool RequiresHarmonicOptions
    {
        get
        {
            return true;
        }
    }
}
