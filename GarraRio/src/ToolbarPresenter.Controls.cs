using System.Windows.Forms;

/// <summary>
/// ToolbarPresenter's other half: the mode toolbar's items (Scope/Spectrum/Persistence, Auto Setup,
/// Load Defaults, the spectrum and persistence options) and the per-mode option strips.
/// </summary>
partial class ToolbarPresenter
{
    private readonly ControlSet controls;
    private readonly CaptureWindowController windowModeController;

    public void SetSpectrumOptionsEnabled(bool value)
    {
        controls._spectrumOptionsButton.Enabled = value;
    }

    public void SetAddSpectrumViewEnabled(bool value)
    {
        controls._addSpectrumViewButton.Enabled = value;
    }

    public void SetClearPersistenceEnabled(bool value)
    {
        controls._clearPersistenceButton.Enabled = value;
    }

    public void Refresh()
    {
        controls._scopeToolStrip.Refresh();
        controls._persistenceToolStrip.Refresh();
    }

    public class ControlSet
    {
        public readonly ModeButton _scopeButton = new ModeButton("Scope");
        public readonly ModeButton _persistanceButton = new ModeButton("Persistence");
        public readonly ModeButton _spectrumButton = new ModeButton("Spectrum");
        public readonly ModeButton _autoSetupButton = new ModeButton("Auto Setup");
        public readonly ModeButton _loadDefaultButton = new ModeButton("Load Defaults");
        public readonly ToolStripDropDownButton _spectrumOptionsButton = new ToolStripDropDownButton("Spectrum Options");
        public readonly ModeButton _addSpectrumViewButton = new ModeButton("Add Spectrum View");
        public readonly ModeButton _clearPersistenceButton = new ModeButton("Clear Persistence");
        public readonly OptionStrip _scopeToolStrip = new OptionStrip();
        public readonly OptionStrip _persistenceToolStrip = new OptionStrip();

        /// <summary>
        /// The spectrum options drop down shows a settings panel over the active window's spectrum
        /// settings, made afresh each time it opens.
        /// </summary>
        public ControlSet(InterfaceManager interfaceManager)
        {
            // The placeholder lets the empty drop down open; the button is enabled only with a spectrum view.
            _spectrumOptionsButton.DropDownItems.Add(new ToolStripLabel());
            // Clearing drops each persistence view's pictures; the next capture starts them again.
            _clearPersistenceButton.Click += delegate
            {
                foreach (ScopeViewBase view in interfaceManager.a().ViewportChildren)
                {
                    GraphView2 graph = view as GraphView2;
                    if (graph != null && graph.GetData().GetLiveDisplayEnabled())
                    {
                        graph.GetData().f();
                    }
                }
            };
            _spectrumOptionsButton.DropDownOpening += delegate
            {
                ToolStripItem[] old = new ToolStripItem[_spectrumOptionsButton.DropDownItems.Count];
                _spectrumOptionsButton.DropDownItems.CopyTo(old, 0);
                _spectrumOptionsButton.DropDownItems.Clear();
                foreach (ToolStripItem item in old)
                {
                    item.Dispose();
                }
                SpectrumSettingsPanel panel = new SpectrumSettingsPanel(interfaceManager);
                // Mono sizes the host before the panel has laid out its rows
                _spectrumOptionsButton.DropDownItems.Add(new ControlHostItem(panel) { AutoSize = false, Size = panel.PreferredSize });
            };
        }

        public ToolStripItem[] Items
        {
            get { return new ToolStripItem[] { _scopeButton, _persistanceButton, _spectrumButton, _autoSetupButton, _loadDefaultButton, _spectrumOptionsButton, _addSpectrumViewButton, _clearPersistenceButton }; }
        }
    }

    public class ModeButton : ToolStripButton
    {
        public ModeButton(string text) : base(text)
        {
        }

        /// <summary> The name automation and the interaction log know the item by </summary>
        public void MapAlias(string alias)
        {
            Name = alias;
        }

        public void SetChecked(bool value)
        {
            Checked = value;
        }
    }

    /// <summary> A strip holding the tools of the current capture in one mode </summary>
    public class OptionStrip : ToolStrip
    {
        public void SetEnabled(bool value)
        {
            Enabled = value;
        }

        public void SetVisible(bool value)
        {
            Visible = value;
        }

        public void ResetToolStrip()
        {
            Items.Clear();
        }
    }
}
