/*
 * Exposes a device's probe light and button events through a ProbeState held in settings.
 * ConfigureProbeLightEnabled only passes the request to the feature set. The stored flag changes
 * through IProbeLightSetter.SetProbeLightEnabled, which compares and writes under device.Lock and
 * returns true only on a change. NotifyDeviceChanged re-runs EnableProbeFeatures and clears the
 * flag when the probe reports no light.
 */
using System;
using System.Runtime.CompilerServices;
using Velbebex.Common.Dal.Settings;

public partial class ProbeChannel : IInteractionConfig, IProbeLightSetter
{
    private readonly IDeviceModel device;
    private ProbeState settings;
    private ButtonPressedHandler buttonPressed;
    private EventHandler notify;
    public ProbeChannel(IDeviceModel deviceModel)
    {
        device = deviceModel;
        EnableProbeFeatures();
    }
    /// <summary>
    /// This is the Clone path: EnableProbeFeatures runs before settings is written, and the light
    /// flag is copied from the source inside the new parent's lock.
    /// </summary>
    private ProbeChannel(ProbeChannel copySource, IDeviceModel newParent)
    {
        device = newParent;
        lock (device.Lock)
        {
            EnableProbeFeatures();
            settings.SetLightEnabled(copySource.ProbeLightEnabled);
        }
    }
    private ProbeChannel(IDeviceModel parent, bool lightEnabled)
    {
        device = parent;
        lock (device.Lock)
        {
            EnableProbeFeatures();
            settings.SetLightEnabled(lightEnabled);
        }
    }
    private void UpdateLightState()
    {
        EnableProbeFeatures();
        // This stops the flag from staying true for a probe that has no light.
        if (!ProbeHasLight) { settings.SetLightEnabled(false); }
    }
    private void device_Notify(object sender, ButtonEventArgs e)
    {
        settings_ButtonPressed(e);
    }
    public ProbeChannel Clone(IDeviceModel newParent)
    {
        return new ProbeChannel(this, newParent);
    }
    public void NotifyDeviceChanged()
    {
        UpdateLightState();
    }
    public bool ProbeHasLight
    {
        get { return device.GetFeatures().a(FeatureId.a(63)); }
    }
    public bool ProbeLightEnabled
    {
        get { return settings.GetLightEnabled(); }
    }
    public void ConfigureProbeLightEnabled(bool enabled)
    {
        device.GetFeatures().a<bool>(FeatureId.a(63), device, enabled);
    }
    public event ButtonPressedHandler ButtonPressed
    {
        // The Synchronized accessors lock on this ProbeChannel while the handler list is rebuilt.
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { buttonPressed += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { buttonPressed -= value; }
    }
    /// <summary>
    /// Handlers receive the ProbeChannel as sender, not the ProbeState that holds the light flag.
    /// </summary>
    private void settings_ButtonPressed(ButtonEventArgs eventArgs)
    {
        if (buttonPressed != null) { buttonPressed(this, eventArgs); }
    }
    public event EventHandler Notify
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { notify += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { notify -= value; }
    }
    bool IProbeLightSetter.SetProbeLightEnabled(bool enabled)
    {
        bool result = false;
        lock (device.Lock)
        {
            if (settings.GetLightEnabled() != enabled)
            {
                settings.SetLightEnabled(enabled);
                result = true;
            }
        }
        return result;
    }
}
