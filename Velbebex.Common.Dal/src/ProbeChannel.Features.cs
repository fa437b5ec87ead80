public partial class ProbeChannel
{
    /// <summary>
    /// Takes the device's probe state (a private one while no device is attached) and follows its
    /// button presses.
    /// </summary>
    private void EnableProbeFeatures()
    {
        ProbeState state = device.Device == null ? null : device.Device.InteractionController;
        if (state == null)
        {
            state = new ProbeState();
        }
        if (!ReferenceEquals(state, settings))
        {
            if (settings != null)
            {
                settings.RemoveButtonHandler(device_Notify);
            }
            settings = state;
            settings.AddButtonHandler(device_Notify);
        }
    }
}
