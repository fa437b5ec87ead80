/*
 * Waveform kinds. NONE is 0, and UNKNOWN (8) sits just before BITSTREAM.
 */
namespace Velbebex.GarraRio.Toolbars.Siggen.ArbitraryWaveformGenerator
{
    public enum AWGWaveType
    {
        NONE,
        SQUARE,
        SINE,
        TRIANGLE,
        RAMPUP,
        RAMPDOWN,
        EXPONENTIAL,
        MANUALDRAW,
        UNKNOWN,
        BITSTREAM
    }
}
