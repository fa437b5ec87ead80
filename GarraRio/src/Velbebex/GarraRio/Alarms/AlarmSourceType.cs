/*
 * Lists three alarm sources: capture, full buffers, or mask.
 */
namespace Velbebex.GarraRio.Alarms
{
    public enum AlarmSourceType
    {
        Capture,
        BuffersFull,
        Mask
    }
}
