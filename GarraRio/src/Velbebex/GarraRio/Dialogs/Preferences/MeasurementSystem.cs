/*
 * Unit system choice. SystemDefault is 0, so it is the default value.
 */
namespace Velbebex.GarraRio.Dialogs.Preferences
{
    internal enum MeasurementSystem
    {
        SystemDefault,
        Metric,
        Imperial
    }
}
