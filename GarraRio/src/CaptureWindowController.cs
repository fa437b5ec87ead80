/*
 * Keeps the capture toolbar in step with the capture window held by the window manager. It sets
 * which mode buttons (scope, spectrum, persistence) are shown and selected, whether they are
 * enabled, and whether the spectrum and persistence controls are active. Device capabilities
 * decide which modes may be shown, and ValidateWindowType falls back to Scope when the current
 * type is unsupported. UpdateConnectionState, reached through OnDeviceConnectionChanged, and
 * DoSetVisibility both end by refreshing the spectrum and persistence controls.
 */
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
        _windowManager.q(false);
    }

    public void RefreshView()
    {
        _toolbar.Refresh();
    }

    /// <summary>
    /// Returns early with no window. Example: a Spectrum window on a device without spectrum
    /// support is switched to Scope, and the buttons then read the type back from the manager.
    /// </summary>
    void ValidateWindowType()
    {
        if (_windowManager.a() == null)
        {
            return;
        }
        CaptureWindowType windowType = _windowManager.a().WindowType;
        if ((windowType == CaptureWindowType.Persistence && !_capabilities.SupportsPersistence) ||
            (windowType == CaptureWindowType.Spectrum && !_capabilities.SupportsSpectrum))
        {
            windowType = CaptureWindowType.Scope;
            _windowManager.SetWindowType(windowType);
        }
        UpdateModeButtons(_windowManager.a().WindowType);
    }

    void UpdateConnectionState()
    {
        // A placeholder window (no document open) counts as not connected.
        bool connected = !_windowManager.a().IsNull && _windowManager.a().HasDevice;
        // Mode buttons are only touched when the connection state flips, so repeated calls with
        // the same state only refresh the spectrum and persistence controls.
        if (_isConnected != connected)
        {
            _toolbar.SetModeButtonsEnabled(connected);
            if (connected && _windowManager.a() != null && !_windowManager.a().IsNull)
            {
                UpdateModeButtons(_windowManager.a().WindowType);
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
        if (_windowManager.a() != null && !_windowManager.a().IsNull)
        {
            // Stops at the first spectrum view; spectrum options are enabled if any child is one.
            foreach (ScopeViewBase view in _windowManager.a().ViewportChildren)
            {
                if (view.ViewType == ViewType.SpectrumView)
                {
                    hasSpectrumView = true;
                    break;
                }
            }
            // A spectrum view can be added only outside Persistence mode and only when the device
            // supports spectrum.
            canAddSpectrumView = _windowManager.a().WindowType != CaptureWindowType.Persistence && _capabilities.SupportsSpectrum;
        }
        _toolbar.SetSpectrumOptionsEnabled(hasSpectrumView);
        _toolbar.SetAddSpectrumViewEnabled(canAddSpectrumView);
    }

    void UpdatePersistenceControls()
    {
        // Stays false with no window or a placeholder window, which disables both persistence
        // items.
        bool isPersistence = false;
        if (_windowManager.a() != null && !_windowManager.a().IsNull)
        {
            isPersistence = _windowManager.a().WindowType == CaptureWindowType.Persistence;
        }
        _toolbar.SetPersistenceEnabled(isPersistence);
        _toolbar.SetClearPersistenceEnabled(isPersistence);
    }

    protected override void DoSetVisibility(bool visibility)
    {
        UpdateSpectrumControls();
        UpdatePersistenceControls();
    }

    /// <summary>
    /// Always reports visible.
    /// </summary>
    protected override bool Visible
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Returns false and changes nothing when the requested type is already current; otherwise it
    /// applies the type, refreshes the mode buttons and returns true.
    /// </summary>
    public bool SetWindowType(CaptureWindowType windowType)
    {
        if (_windowManager.a() != null && _windowManager.a().WindowType == windowType)
        {
            return false;
        }
        _windowManager.SetWindowType(windowType);
        UpdateModeButtons(windowType);
        return true;
    }

    void UpdateModeButtons(CaptureWindowType windowType)
    {
        // Item visibility follows capabilities alone, while at most one of the three Show calls
        // below gets true for a given type.
        _toolbar.SetSpectrumItemVisible(_capabilities.SupportsSpectrum);
        _toolbar.SetPersistenceItemVisible(_capabilities.SupportsPersistence);
        _toolbar.ShowScope(windowType == CaptureWindowType.Scope);
        _toolbar.ShowSpectrum(windowType == CaptureWindowType.Spectrum);
        _toolbar.ShowPersistence(windowType == CaptureWindowType.Persistence);
    }

    void OnDeviceConnectionChanged()
    {
        UpdateConnectionState();
    }
}
