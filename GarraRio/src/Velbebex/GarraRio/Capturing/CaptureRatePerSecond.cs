/*
 * Rate choices. None is -1, so C5 is 0 and Unlimited is 7.
 */
namespace Velbebex.GarraRio.Capturing
{
    internal enum CaptureRatePerSecond
    {
        None = -1,
        C5,
        C10,
        C20,
        C30,
        C40,
        C50,
        C60,
        Unlimited
    }
}
