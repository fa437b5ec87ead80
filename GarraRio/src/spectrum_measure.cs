using System;

using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>Measurement measures IMD of waveform at markers</summary>
class ImdMeasurement : HarmonicMeasurement
{
    #region Construction
    /// <summary>Constructor for ImdMeasurement</summary>
    public ImdMeasurement()
    {
        name = "MeasurementIMD";
        // The class identifier is fixed so the measurement type keeps the same identity across
        // runs, and no other measurement class may reuse it.
        ClsId = new Guid("{ECAD060D-9FD6-4543-B2A3-57DFC97CBFD2}");
        // IMD can be taken across the whole trace or only between markers 1 and 2, while SFDR and
        // SINAD are whole-trace only.
        Scope = MeasurementScope.WholeTrace | MeasurementScope.AtMarkers1and2;
        // Initialise runs after name, ClsId and Scope are assigned, so each of those values is
        // already set when the base class finishes setting up.
        Initialise(); // Must be called by constructors of derived classes
    }
    #endregion

    #region Overrides

    public override String GetMeasurementName
    {
        get { return "MeasurementIMD"; }
    }
    #endregion
}

/// <summary>Measurement measures SFDR of waveform</summary>
class SfdrMeasurement : HarmonicMeasurement
{
    #region Construction
    /// <summary>Constructor for SfdrMeasurement</summary>
    public SfdrMeasurement()
    {
        name = "MeasurementSFDR";
        ClsId = new Guid("{E60FCE9E-D670-4087-AC32-92FE69A112AE}");
        Scope = MeasurementScope.WholeTrace;
        Initialise(); // Must be called by constructors of derived classes
    }
    #endregion
}

/// <summary>Measurement measures SINAD of waveform</summary>
class SinadMeasurement : HarmonicMeasurement
{
    #region Construction
    /// <summary>Constructor for SinadMeasurement</summary>
    public SinadMeasurement()
    {
        name = "MeasurementSINAD";
        ClsId = new Guid("{A553B9EB-4736-40ba-B3F6-8C8752769C4A}");
        Scope = MeasurementScope.WholeTrace;
        Initialise(); // Must be called by constructors of derived classes
    }
    #endregion

    #region Utility

    // Method to return magnitude of noise & distortion
    static double SINADMagnitude(double sd, double sp)
    {
        // Combines the two parts as a root sum of squares, e.g. sd 3 and sp 4 give 5.
        return System.Math.Sqrt((sd * sd) + (sp * sp));
    }
    #endregion

    #region Overrides
    /// <summary>
    /// Override specific behavior for SINAD
    /// </summary>
    public override bool RequiresHarmonicOptions
    {
        get
        {
            // Only SINAD asks for harmonic options here; the other two measurements leave this to
            // the base class.
            return true;
        }
    }
    #endregion

}
