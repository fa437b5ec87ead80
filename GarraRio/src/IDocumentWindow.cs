/*
 * Contract for a capture document window, giving views and commands one surface for its viewport
 * grid and children, device and acquisition state, and its colour, spectrum, persistence and
 * channel configs and stores. It also offers printing, image and data export, notes and properties
 * dialogs, starting, zoom and scale commands, update and cancel calls. Events report viewport
 * child changes, reconnect requests, debug values and saves, so listeners can react without a
 * reference to the concrete window. ShowNotes has two overloads, one taking a bool flag and one
 * taking the notes text directly.
 */
using System.Collections.Generic;
using Velbebex.GarraRio;
using Velbebex.GarraRio.Gui;

internal interface IDocumentWindow
{
	event WindowHandler ViewportChildChanged;

	event ValueChangedHandler<bool> CaptureReconnect;

	event DebugInfoHandler<float, float, int> DebugInfoUpdated;

	void IoCancel();

	CaptureWindowType WindowType { get; }

	bool HasDevice { get; }

	void AddViewType(ViewType viewType);

	void RemoveViewportChild(ScopeViewBase viewportChild);

	IViewportGrid ViewportGrid { get; }

	IEnumerable<ScopeViewBase> ViewportChildren { get; }

	ScopeViewBase CurrentViewportChild { get; }

	bool ViewIsCompatible(ViewType viewType);

	CaptureWindow2 DeviceModelAdapters { get; }

	AcquisitionContext CircularBuffer { get; }

	void SetCurrentViewportChild(ScopeViewBase viewPortChild);

	ColourConfig ColoursConfig { get; }

	event TypedEventHandler<IDocumentWindow, bool> Saved;

	bool Print(DisplaySettings printer);

	DataExporter GetExporter();

	void ExportImage(ImageRenderer data);

	void ShowNotes(bool onlyIfAvailable);

	void ShowNotes(string notes);

	void ShowProperties();

	SpectrumSettings SpectrumConfig { get; }

	PersistanceConfig PersistanceConfig { get; }

	ChannelSelection AutoRanger { get; }

	DataSource FilterManager { get; }

	ChannelRepository ChannelRepository { get; }

	bool IsNull { get; }

	TestDataStore TestStore { get; }

	bool Started { get; }

	bool AlarmsEnabled { get; }

	void Start();

	void ZoomFull(bool allViewports);

	void ScaleFull(bool allViewports);

	void Update(bool loaded);

	void CancelRequests();

	void EnableAllChildren(bool state);
}
