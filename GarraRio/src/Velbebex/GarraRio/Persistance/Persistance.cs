/*
 * Option enums for the persistence view: background, colour scheme, data hold, line drawing style,
 * mode and preset.
 */
namespace Velbebex.GarraRio.Persistance
{
    internal enum BackgroundColour
    {
        Black,
        White,
        /// <summary>
        /// UserPref is the only member that names no fixed colour.
        /// </summary>
        UserPref
    }

    public enum ColorScheme
    {
        Phosphor,
        Color
    }

    public enum DataHold
    {
        DecayTimeout,
        Infinite
    }

    public enum LineDrawing
    {
        PhosphorEmulation,
        ConstantDensity,
        Scatter
    }

    public enum PersistanceMode
    {
        TimeDecay,
        Frequency
    }

    public enum PersistancePreset
    {
        DigitalColor,
        AnalogIntensity,
        Advanced
    }
}
