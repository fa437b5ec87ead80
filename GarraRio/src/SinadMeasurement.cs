using System;
using Velbebex.GarraRio;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// Signal to noise and distortion measurement.
/// </summary>
internal class SinadMeasurement : SpectrumMeasurementCommon
{
    public SinadMeasurement()
        : base()
    {
        this.m_szuiName = "MeasurementSINAD";
        this.m_szMeasurementName = new Guid("{A553B9EB-4736-40ba-B3F6-8C8752769C4A}");
        this.m_Scope = MeasurementScope.WholeTrace;
        this.MeasurementInit();
    }

    /// <summary>
    /// Root sum of squares of two values
    /// </summary>
    /// <param name="a">Val 1</param>
    /// <param name="b">Val 2</param>
    /// <returns>RSS(a,b)</returns>
    private static double RSS(double a, double b)
    {
        // Example: RSS(3, 4) = sqrt(9 + 16) = 5.
        return (double)(Math.Sqrt(a * a + b * b));
    }

    /// <summary>
    /// Needs the harmonic options, like the other distortion measurements.
    /// </summary>
    public override bool RequiresHarmonicOptions
    {
        get
        {
            return true;
        }
    }
}
