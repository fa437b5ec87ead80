/*
 * Names the five kinds of capture view that can be shown.
 */
namespace Velbebex.GarraRio.Gui
{
    internal enum CaptureWindowType
    {
        Scope,
        Spectrum,
        XY,
        ChartRecorder,
        Persistence
    }
}
