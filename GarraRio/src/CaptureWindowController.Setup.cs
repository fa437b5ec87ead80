/// <summary>
/// CaptureWindowController's other half: it switches the active window's mode for the toolbar.
/// </summary>
internal partial class CaptureWindowController
{
    private readonly ToolbarPresenter _toolbar;
    private readonly InterfaceManager _windowManager;
    private readonly ModeSupport _capabilities;
    private bool _isConnected;

    public CaptureWindowController(ToolbarPresenter toolbar, InterfaceManager windowManager)
    {
        _toolbar = toolbar;
        _windowManager = windowManager;
        _capabilities = new ModeSupport(windowManager);
    }

    /// <summary>
    /// Spectrum and persistence are modes of a window's device adapters: a window without them
    /// (no device) offers neither.
    /// </summary>
    private sealed class ModeSupport
    {
        private readonly InterfaceManager windows;

        public ModeSupport(InterfaceManager windows)
        {
            this.windows = windows;
        }

        public bool SupportsSpectrum
        {
            get { return !windows.a().IsNull && windows.a().DeviceModelAdapters != null; }
        }

        public bool SupportsPersistence
        {
            get { return SupportsSpectrum; }
        }
    }
}
