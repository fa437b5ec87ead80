using Velbebex.GarraRio;
using Velbebex.GarraRio.Gui;

internal partial class CaptureWindowController : VisibilityPresenterBase
{
    public void ResetView()
    {
        _windowManager.ResetView();
    }

    public void StopAcquisition()
    {
        _windowManager.SetRunning(false);
    }

    public void RefreshView()
    {
        _toolbar.Refresh();
    }

    void ValidateWindowType()
    {
        if (_windowManager.CurrentWindow == null)
        {
            return;
        }
        // A persistence or spectrum window that the device cannot support falls back to Scope
        // before the buttons are updated.
        CaptureWindowType windowType = _windowManager.CurrentWindow.WindowType;
        if ((windowType == CaptureWindowType.Persistence && !_capabilities.SupportsPersistence) ||
            (windowType == CaptureWindowType.Spectrum && !_capabilities.SupportsSpectrum))
        {
            windowType = CaptureWindowType.Scope;
            _windowManager.SetWindowType(windowType);
        }
        // The buttons are read back from the current window, so they reflect any fallback made
        // above.
        UpdateModeButtons(_windowManager.CurrentWindow.WindowType);
    }

    void UpdateConnectionState()
    {
        // CurrentDevice must not be null whenever _deviceSource is set.
        bool connected = _deviceSource != null && _deviceSource.CurrentDevice.IsConnected;
        // The mode buttons change only when the connection state changes. The spectrum and
        // persistence controls refresh on every call.
        if (_isConnected != connected)
        {
            _toolbar.SetScopeButtonEnabled(connected);
            _toolbar.SetSpectrumButtonEnabled(connected);
            _toolbar.SetPersistenceButtonEnabled(connected);
            if (connected && _windowManager.CurrentWindow != null && !_windowManager.CurrentWindow.IsNull)
            {
                UpdateModeButtons(_windowManager.CurrentWindow.WindowType);
            }
        }
        _isConnected = connected;
        UpdateSpectrumControls();
        UpdatePersistenceControls();
    }

    void UpdateSpectrumControls()
    {
        bool hasSpectrumView = false;
        bool canAddSpectrumView = false;
        if (_windowManager.CurrentWindow != null && !_windowManager.CurrentWindow.IsNull)
        {
            foreach (ScopeViewBase view in _windowManager.CurrentWindow.ViewportChildren)
            {
                if (view.ViewType == ViewType.SpectrumView)
                {
                    hasSpectrumView = true;
                    break;
                }
            }
            // A spectrum view can be added only outside persistence mode and only when the device
            // supports spectrum.
            canAddSpectrumView = _windowManager.CurrentWindow.WindowType != CaptureWindowType.Persistence && _capabilities.SupportsSpectrum;
        }
        _toolbar.SetSpectrumOptionsEnabled(hasSpectrumView);
        _toolbar.SetAddSpectrumViewEnabled(canAddSpectrumView);
    }

    void UpdatePersistenceControls()
    {
        bool isPersistence = false;
        if (_windowManager.CurrentWindow != null && !_windowManager.CurrentWindow.IsNull)
        {
            isPersistence = _windowManager.CurrentWindow.WindowType == CaptureWindowType.Persistence;
        }
        _toolbar.SetPersistenceOptionsEnabled(isPersistence);
        // Persistence options and clear are enabled together, and only in a persistence window.
        _toolbar.SetClearPersistenceEnabled(isPersistence);
    }

    protected override void DoSetVisibility(bool visibility)
    {
        UpdateSpectrumControls();
        UpdatePersistenceControls();
    }

    protected override bool Visible
    {
        get
        {
            return true;
        }
    }

    public bool SetWindowType(CaptureWindowType windowType)
    {
        // Returns false when the window type is unchanged, so no switch and no button update
        // happen. With no current window, the switch always goes ahead.
        if (_windowManager.CurrentWindow != null && _windowManager.CurrentWindow.WindowType == windowType)
        {
            return false;
        }
        _windowManager.SetWindowType(windowType);
        UpdateModeButtons(windowType);
        return true;
    }

    /// <summary>
    /// Availability comes from the capabilities. Exactly one mode is checked, and none if the type
    /// is some other value.
    /// </summary>
    void UpdateModeButtons(CaptureWindowType windowType)
    {
        _toolbar.SetSpectrumAvailable(_capabilities.SupportsSpectrum);
        _toolbar.SetPersistenceAvailable(_capabilities.SupportsPersistence);
        _toolbar.SetScopeChecked(windowType == CaptureWindowType.Scope);
        _toolbar.SetSpectrumChecked(windowType == CaptureWindowType.Spectrum);
        _toolbar.SetPersistenceChecked(windowType == CaptureWindowType.Persistence);
    }

    void OnDeviceConnectionChanged()
    {
        UpdateConnectionState();
    }
}
