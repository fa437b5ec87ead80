/*
 * Stands in for a capture window by passing every IDocumentWindow member straight to the window it
 * wraps, so holders of the proxy can be pointed at another window with SetWrapped. No member keeps
 * state of its own: properties read the wrapped window each time, methods call it, and event add
 * and remove go onto it directly. Every forwarding member needs a wrapped window first, and IsNull
 * tells whether one is set.
 */
using System.Collections.Generic;
using Velbebex.GarraRio;
using Velbebex.GarraRio.Gui;

/// <summary>
/// Forwards every member to a wrapped document window.
/// </summary>
class CaptureWindowProxy : IDocumentWindow
{
	/// <summary>
	/// Null until SetWrapped is called. Every member except IsNull, SetWrapped and GetWrapped
	/// dereferences it, so calling them before then throws a NullReferenceException.
	/// </summary>
	private IDocumentWindow _viewport;

	#region Wrapper methods
	/// <summary>
	/// Handlers go straight onto the wrapped window, so they stay on the old window when SetWrapped
	/// replaces it.
	/// </summary>
	public event WindowHandler ViewportChildChanged
	{
		add { _viewport.ViewportChildChanged += value; }
		// After SetWrapped, remove goes to the new window, so a handler added before the swap
		// cannot be removed through the proxy.
		remove { _viewport.ViewportChildChanged -= value; }
	}

	public event ValueChangedHandler<bool> CaptureReconnect
	{
		add { _viewport.CaptureReconnect += value; }
		remove { _viewport.CaptureReconnect -= value; }
	}

	public event DebugInfoHandler<float, float, int> DebugInfoUpdated
	{
		add { _viewport.DebugInfoUpdated += value; }
		remove { _viewport.DebugInfoUpdated -= value; }
	}

	public Velbebex.GarraRio.Gui.CaptureWindowType WindowType
	{
		get { return _viewport.WindowType; }
	}

	public bool HasDevice
	{
		get
		{
			return _viewport.HasDevice;
		}
	}

	public void AddViewType(ViewType viewType)
	{
		_viewport.AddViewType(viewType);
	}

	public void RemoveViewportChild(ScopeViewBase viewportChild)
	{
		_viewport.RemoveViewportChild(viewportChild);
	}

	/// <summary>
	/// Each read goes to the current target, so after SetWrapped callers get the new window's value
	/// with no notice of the change.
	/// </summary>
	public IViewportGrid ViewportGrid
	{
		get { return _viewport.ViewportGrid; }
	}

	public IEnumerable<ScopeViewBase> ViewportChildren
	{
		get { return _viewport.ViewportChildren; }
	}

	public ScopeViewBase CurrentViewportChild
	{
		get { return _viewport.CurrentViewportChild; }
	}

	public bool ViewIsCompatible(ViewType viewType)
	{
		return _viewport.ViewIsCompatible(viewType);
	}

	public CaptureWindow2 DeviceModelAdapters
	{
		get { return _viewport.DeviceModelAdapters; }
	}

	public AcquisitionContext CircularBuffer
	{
		get { return _viewport.CircularBuffer; }
	}

	public ColourConfig ColoursConfig
	{
		get
		{
			return _viewport.ColoursConfig;
		}
	}

	public event TypedEventHandler<IDocumentWindow, bool> Saved
	{
		add { _viewport.Saved += value; }
		remove { _viewport.Saved -= value; }
	}

	public bool Print(DisplaySettings printer)
	{
		return _viewport.Print(printer);
	}

	public DataExporter GetExporter()
	{
		return _viewport.GetExporter();
	}

	public void ExportImage(ImageRenderer data)
	{
		_viewport.ExportImage(data);
	}

	public void SetCurrentViewportChild(ScopeViewBase viewportChild)
	{
		_viewport.SetCurrentViewportChild(viewportChild);
	}

	public void ShowNotes(bool onlyIfAvailable)
	{
		_viewport.ShowNotes(onlyIfAvailable);
	}

	public void ShowNotes(string notes)
	{
		_viewport.ShowNotes(notes);
	}

	public void ShowProperties()
	{
		_viewport.ShowProperties();
	}

	public SpectrumSettings SpectrumConfig
	{
		get { return _viewport.SpectrumConfig; }
	}

	public PersistanceConfig PersistanceConfig
	{
		get { return _viewport.PersistanceConfig; }
	}

	public ChannelSelection AutoRanger
	{
		get { return _viewport.AutoRanger; }
	}

	public DataSource FilterManager
	{
		get { return _viewport.FilterManager; }
	}

	public ChannelRepository ChannelRepository
	{
		get { return _viewport.ChannelRepository; }
	}

	/// <summary>
	/// Lets callers test for a wrapped window before using any forwarding member.
	/// </summary>
	public bool IsNull
	{
		// Reading IsNull never throws, unlike the forwarding members.
		get { return _viewport == null; }
	}

	public TestDataStore TestStore
	{
		get { return _viewport.TestStore; }
	}

	public bool Started
	{
		get { return _viewport.Started; }
	}

	public void Start()
	{
		_viewport.Start();
	}

	public void ZoomFull(bool allViewports)
	{
		_viewport.ZoomFull(allViewports);
	}

	public void ScaleFull(bool allViewports)
	{
		_viewport.ScaleFull(allViewports);
	}

	public bool AlarmsEnabled
	{
		get { return _viewport.AlarmsEnabled; }
	}

	#endregion

	public void Update(bool loaded)
	{
		_viewport.Update(loaded);
	}

	public void CancelRequests()
	{
		_viewport.CancelRequests();
	}

	public void EnableAllChildren(bool state)
	{
		_viewport.EnableAllChildren(state);
	}

	public void IoCancel()
	{
		_viewport.IoCancel();
	}

	/// <summary>
	/// Replaces the target without moving event subscriptions from the previous window.
	/// </summary>
	public void SetWrapped(IDocumentWindow viewport)
	{
		// Passing null is allowed and makes IsNull true again.
		_viewport = viewport;
	}

	/// <summary>
	/// Returns the current target, or null when none is set; it is read without parentheses.
	/// </summary>
	public IDocumentWindow GetWrapped
	{
		get { return _viewport; }
	}
}
