/*
 * Keeps the device model passed at construction, sets the SPI-mode flag and updates preferences on
 * attach, and clears that flag on detach.
 */
using System;
using System.Collections.Generic;

partial class DigitalAdapter
{
    private readonly IDeviceModel psm;

    public DigitalAdapter(IDeviceModel deviceModel)
    {
        psm = deviceModel;
        bChannelState = new Dictionary<int, bool>();
    }

    public void OnAttach()
    {
        bDisableSPIMode = true;
        updatePreferences();
    }

    public void OnDetach()
    {
        bDisableSPIMode = false;
    }

    private void updateDisplayPreferences()
    {
        userSettingsChanged(EventArgs.Empty);
    }
}
