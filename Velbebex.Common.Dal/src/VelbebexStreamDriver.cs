/*
 * Chooses the signal-generator handler at construction from the device's streaming mode: a
 * StandardDriver normally, or an AlternateStreamDriver when alternate streaming is used.
 */
using Velbebex.Common.DalDefinitions;
using Velbebex.Common.Dal;

internal partial class VelbebexStreamDriver : DeviceBase
{
    private int numMemorySegments;
    private float sensitivity;
    private int interVoltRange;

    /// <summary>
    /// The standard constructor for a device driver.
    /// </summary>
    /// <param name="handle">the driver handle</param>
    public VelbebexStreamDriver(DriverHandle handle)
        : base(handle)
    {
        DeviceBase.SiggenHandler handler;
        if (!UsesAlternateStreaming())
        {
            handler = new ModeAwareDevice.StandardDriver(this);
        }
        else
        {
            handler = new AlternateStreamDriver(this);
        }
        // Assigned only after the base constructor has run, so that constructor cannot see the
        // handler chosen here.
        siggenHandler = handler;
    }
}
