/*
 * Picks the signal-generator driver at construction: BasicDriver when both i() and m() return
 * false, otherwise StandardDriver.
 */
namespace Velbebex.Common.Dal;

internal partial class ModeAwareDevice : DeviceBase
{
    private int modeIndex;
    private float modeScale;
    private int modeValue;

    public ModeAwareDevice(DeviceHandle handle) : base(handle)
    {
        siggenHandler = ((!i() && !m()) ? ((SiggenHandler)new BasicDriver(this)) : ((SiggenHandler)new StandardDriver(this)));
    }
}
