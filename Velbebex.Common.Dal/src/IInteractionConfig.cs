/*
 * Probe interaction settings: whether the probe has a light and whether it is lit, a call that
 * configures the light, and button-press and change events.
 */
using System;
using Velbebex.Common.Dal.Settings;

public delegate void ButtonPressedHandler(object sender, ButtonEventArgs e);

public interface IInteractionConfig
{
    ProbeChannel Clone(IDeviceModel newParent);

    void NotifyDeviceChanged();

    bool ProbeHasLight
    {
        get;
    }

    bool ProbeLightEnabled
    {
        get;
    }

    void ConfigureProbeLightEnabled(bool enabled);

    event ButtonPressedHandler ButtonPressed;

    event EventHandler Notify;
}
