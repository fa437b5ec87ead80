/*
 * Ties the capture toolbar's buttons to a CaptureWindowController made in the constructor, and
 * offers setters the rest of the program uses to enable, show, check and reset those controls. The
 * mode buttons ask the controller to switch window type, auto setup resets the view, and load
 * defaults disables itself and stops acquisition. The add-spectrum-view button goes to the
 * interface manager instead. All control state lives in the ControlSet passed in; the presenter
 * holds only that set and the controller.
 */
using System;
using System.Windows.Forms;
using Velbebex.GarraRio.Gui;

partial class ToolbarPresenter
{
    public ToolbarPresenter(InterfaceManager interfaceManager, ToolbarPresenter.ControlSet controlSet)
    {
        controls = controlSet;
        // The controller is given this presenter and is made before any handler is attached, so
        // the click handlers always find it.
        windowModeController = new CaptureWindowController(this, interfaceManager);

        // Handlers are attached before the aliases are mapped; all buttons exist in the control
        // set at this point.
        addEvents();
        // Logs the press and adds a view of type SpectrumView through the interface manager; the
        // controller is not involved.
        controls._addSpectrumViewButton.Click += delegate
        {
            Log.Write(System.Diagnostics.TraceLevel.Info, "Add Spectrum View button pressed.", "UI");
            interfaceManager.a().AddViewType(Velbebex.GarraRio.ViewType.SpectrumView);
        };

        // Each toolbar button is tied to its alias string here, after all handlers are attached.
        controls._autoSetupButton.MapAlias("AutoSetup.AutoSetup");
        controls._persistanceButton.MapAlias("Instruments.Persistence");
        controls._scopeButton.MapAlias("Instruments.Scope");
        controls._spectrumButton.MapAlias("Instruments.Spectrum");
    }

    public CaptureWindowController GetWindowModeController()
    {
        return windowModeController;
    }

    /// <summary>
    /// Enabling and visibility act on the whole persistence tool strip, whereas
    /// SetPersistenceItemVisible acts only on the mode button.
    /// </summary>
    public void SetPersistenceEnabled(bool value)
    {
        controls._persistenceToolStrip.SetEnabled(value);
    }

    public void SetPersistenceVisible(bool value)
    {
        controls._persistenceToolStrip.SetVisible(value);
    }

    public void SetScopeEnabled(bool value)
    {
        controls._scopeToolStrip.SetEnabled(value);
    }

    public void SetScopeVisible(bool value)
    {
        controls._scopeToolStrip.SetVisible(value);
    }

    public void SetAutoSetupEnabled(bool value)
    {
        controls._autoSetupButton.Enabled = value;
    }

    public void SetLoadDefaultsEnabled(bool value)
    {
        controls._loadDefaultButton.Enabled = value;
    }

    /// <summary>
    /// Resets both capture strips, scope first, then persistence.
    /// </summary>
    public void ClearCaptures()
    {
        controls._scopeToolStrip.ResetToolStrip();
        controls._persistenceToolStrip.ResetToolStrip();
    }

    private void addEvents()
    {
        controls._autoSetupButton.Click += new EventHandler(_autoSetupButton_Click);
        controls._scopeButton.Click += new EventHandler(_scopeButton_Click);
        controls._spectrumButton.Click += new EventHandler(_spectrumButton_Click);
        controls._persistanceButton.Click += new EventHandler(_persistanceButton_Click);
        controls._loadDefaultButton.Click += new EventHandler(_loadDefaultButton_Click);
    }

    private void _scopeButton_Click(object sender, EventArgs e)
    {
        // When SetWindowType returns true the switch is only logged; otherwise the button is
        // checked again.
        if (windowModeController.SetWindowType(CaptureWindowType.Scope))
        {
            Log.Write(System.Diagnostics.TraceLevel.Info, "Switch to Scope Mode Button Pressed");
            return;
        }
        controls._scopeButton.SetChecked(true);

    }

    private void _spectrumButton_Click(object sender, EventArgs e)
    {
        if (windowModeController.SetWindowType(CaptureWindowType.Spectrum))
        {
            Log.Write(System.Diagnostics.TraceLevel.Info, "Switch to Spectrum Mode Button Pressed");
            return;
        }
        controls._spectrumButton.SetChecked(true);

    }

    private void _persistanceButton_Click(object sender, EventArgs e)
    {
        if (windowModeController.SetWindowType(CaptureWindowType.Persistence))
        {
            Log.Write(System.Diagnostics.TraceLevel.Info, "Switch to Persistence Mode Button Pressed");
            return;
        }
        controls._persistanceButton.SetChecked(true);

    }

    private void _autoSetupButton_Click(object sender, EventArgs e)
    {
        Log.Write(System.Diagnostics.TraceLevel.Info, "Auto Setup button pressed.", "UI");
        // The Auto Setup button calls ResetView on the window controller.
        windowModeController.ResetView();
    }

    private void _loadDefaultButton_Click(object sender, EventArgs e)
    {
        Log.Write(System.Diagnostics.TraceLevel.Info, "Settings.LoadDefaults", "Interaction");

        // The button stays disabled after the click; SetLoadDefaultsEnabled is the way to turn it
        // on again.
        controls._loadDefaultButton.Enabled = false;

        // Stopping acquisition is the only call made to the controller for this button.
        windowModeController.StopAcquisition();
    }

    /// <summary>
    /// Sets only the check state of the button; it does not call SetWindowType, so the window mode
    /// itself is unchanged.
    /// </summary>
    public void ShowScope(bool value)
    {
        controls._scopeButton.SetChecked(value);
    }

    public void ShowSpectrum(bool value)
    {
        controls._spectrumButton.SetChecked(value);
    }

    public void ShowPersistence(bool value)
    {
        controls._persistanceButton.SetChecked(value);
    }

    /// <summary>
    /// The three mode buttons are always enabled or disabled together; the auto setup and load
    /// default buttons have their own setters.
    /// </summary>
    public void SetModeButtonsEnabled(bool value)
    {
        controls._scopeButton.Enabled = value;
        controls._persistanceButton.Enabled = value;
        controls._spectrumButton.Enabled = value;
    }

    public void SetSpectrumItemVisible(bool value)
    {
        controls._spectrumButton.Visible = value;
    }

    public void SetPersistenceItemVisible(bool value)
    {
        controls._persistanceButton.Visible = value;
    }
}
