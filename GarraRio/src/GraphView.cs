/*
 * Coordinates one graph view: the axis set, axis layout, transforms, series dictionary and drawing
 * surface. UpdateLayout recomputes the plot area from the graph size, places the axes, grid and
 * series slots, raises the rendered handlers and finishes the layout. Render paints into a given
 * Graphics, and the zoom, pan and marquee helpers are built on the current X and Y transforms. A
 * sibling graph reached through the owner follows this view's horizontal range. Its bounds are
 * invalidated together with this view's.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Velbebex;
using Velbebex.GarraRio;

internal partial class GraphView : IDisposable {
  /// <summary>
  /// Signature for the listeners that RaiseCursorKey calls with the key object it receives.
  /// </summary>
  internal delegate void CursorKeyHandler(object cursorKey);

	/// <summary>
	/// Synchronized locks the instance, so concurrent adds and removes cannot lose one another's
	/// change to the combined delegate.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddCursorKeyHandler(CursorKeyHandler handler) {
		cursorKeyHandlers += handler;
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveCursorKeyHandler(CursorKeyHandler handler) {
		cursorKeyHandlers -= handler;
	}

	public DeviceModelSelector GetDeviceModel() {
		return deviceModel;
	}
	public GraphView2 GetOwner() {
		return owner;
	}
	public void SetOwner(GraphView2 graph) {
		owner = graph;
	}
	/// <summary>
	/// Copies this view's left and right to the sibling and keeps the sibling's own top and bottom.
	/// The sibling's handler is detached around SetBounds so that its change event does not run
	/// SyncSiblingView again from the sibling's side.
	/// </summary>
	private void SyncSiblingView(object sender, EventArgs e) {
		if (owner != null && owner.GetSiblingGraph() != null) {
			GraphView sibling = owner.GetSiblingGraph().GetData();
			sibling.RemoveViewChanged(sibling.SyncSiblingView);
			sibling.viewBounds.SetBounds(viewBounds.Left(), sibling.viewBounds.Top(), viewBounds.Right(), sibling.viewBounds.Bottom());
			sibling.AddViewChanged(sibling.SyncSiblingView);
		}
	}
	public void SetViewSettings(MsoStore settings) {
		viewSettings = settings;
	}
	/// <summary>
	/// Pushes the style's background, grid and text colours into the plot area, then repaints so
	/// the new colours show.
	/// </summary>
	private void ApplyStyle() {
		GraphStyle style = appearance.GetStyle();
		plotArea.SetColours(new PlotColours(style.BackgroundColour, style.GridColour, style.TextColour));
		this.Redraw();
	}
	public bool IsClipped {
		get {
			return _isClipped;
		}
	}
	public bool HasSharedAxis() {
		return sharedAxis;
	}
	public MsoStore GetMsoStore() {
		return viewSettings;
	}
	/// <summary>
	/// A digital sub-view draws the group of digital channels of its MSO store.
	/// </summary>
	public bool HasGroup() {
		return IsDigital() && viewSettings != null && viewSettings.IsEnabled();
	}
	public MsoStore GetGroup() {
		return viewSettings;
	}
	/// <summary>
	/// A persistence view draws live traces over each other; its rulers are neither handled nor linked.
	/// </summary>
	public bool GetLiveDisplayEnabled() {
		return appearance.GetViewType() == Velbebex.GarraRio.ViewType.PersistanceView;
	}
	/// <summary>
	/// Resets the adornments: every series rebuilds its drawable from its channel at the next paint.
	/// </summary>
	public void f() {
		foreach (Series series in axisSet.AllSeries()) {
			series.SetRenderState(null);
		}
		MarkDirty();
		Redraw();
	}
	/// <summary>
	/// Draws the background, the axes, every series' trace, the rulers and the trigger's handles on the given graphics (the back buffer).
	/// </summary>
	internal void Render(System.Drawing.Graphics target) {
		// The target is held only while drawing; the finally clears it even when a step throws, so
		// no reference outlives the call.
		renderTarget = target;
		try {
			// The order sets the stacking: each later step (axes, traces, rulers, handles) draws
			// over the earlier ones.
			target.Clear(GetStyle().BackgroundColour);
			DrawAxes(target);
			seriesRegistry.DrawAll(this);
			DrawRulers(target);
			DrawHandles(target);
		} finally {
			renderTarget = null;
		}
	}
	public SortedList<int, int> GetChannelOrder() {
		return channelOrder;
	}
	internal void ApplyState() {
		// The saved time-axis transform is reattached before the layout runs, so the layout works
		// with it.
		axisSet.TimeAxisView().AttachTransform(savedTransform);
		UpdateLayout();
	}
	private void UpdateLayout() {
		// The axis set gets the current series before anything is sized or arranged.
		axisSet.SetSeries((ICollection<Series>)seriesById.Values);
		bool siblingShowsScope = false;
		if (sharedAxis && owner != null && owner.GetSiblingGraph() != null) {
			foreach (SubViewType subView in owner.GetSiblingGraph().GetActiveSubViews()) {
				if (subView == SubViewType.Scope) {
					siblingShowsScope = true;
					break;
				}
			}
		}
		// The second argument is false exactly when axes are shared and the sibling has a Scope
		// sub-view active. UpdateLayerVisibility uses the same test to hide the X axis row.
		axisLayout.ApplyLayout((float)graphSize.Height, !siblingShowsScope);
		// Height comes first: the plot height from ApplyLayout sizes the axis set and the Y
		// transform before the axes are arranged and the time axis receives the width.
		axisSet.SetHeight(axisLayout.PlotArea().Height);
		this.GetYTransform().SetPixelSize((double)axisLayout.PlotArea().Height);
		axisSet.Arrange();
		axisSet.TimeAxisView().SetPlotArea(axisLayout.XAxisRow().View(), axisLayout.PlotArea().Width);
		plotArea.SetBounds(axisLayout.PlotArea());
		plotArea.SetGridLines(axisSet.TimeAxis().GridIntervals);
		plotArea.Update();
		axisSet.SetPlotArea(plotArea.Bounds());
		// Stays 0 unless axes are shared and a sibling with data exists; in that case the
		// sibling's series count feeds slot assignment.
		int siblingChannelCount = 0;
		if (this.HasSharedAxis() && owner != null && owner.GetSiblingGraph() != null && owner.GetSiblingGraph().GetData() != null) {
			siblingChannelCount = owner.GetSiblingGraph().GetData().seriesById.Count;
		}
		// True only when the sibling shares axes and this view has MSO settings that are enabled.
		bool siblingSettingEnabled = false;
		if (owner != null && owner.GetSiblingGraph() != null && owner.GetSiblingGraph().GetData().HasSharedAxis() && viewSettings != null) {
			siblingSettingEnabled = viewSettings.IsEnabled();
		}
		axisLayout.RenderOptions().ApplySeries((IEnumerable<Series>)seriesById.Values, (float)graphSize.Width, this.HasSharedAxis(), siblingChannelCount, siblingSettingEnabled);
		axisLayout.ResetSides();
		// Rendered handlers run after slot assignment and the side reset, but before
		// CompleteLayout.
		if (renderedHandlers != null) {
      renderedHandlers();
		}
		axisLayout.CompleteLayout();
		// The sides take their widths from the slots assigned last: a plot area they moved is laid
		// out once more, so that a graph drawn only once (a file's) draws on the area it shows.
		if (!relayout && axisLayout.PlotArea() != plotArea.Bounds()) {
			// The flag limits this to one extra pass; without it, a plot area that moved on every
			// pass would recurse without end.
			relayout = true;
			UpdateLayout();
			relayout = false;
		}
	}
	private bool relayout;
  /// <summary>
  /// Signature for the listeners that UpdateLayout calls during each layout pass.
  /// </summary>
  internal delegate void RenderedHandler();

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddRenderedHandler(RenderedHandler handler) {
		renderedHandlers += handler;
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveRenderedHandler(RenderedHandler handler) {
		renderedHandlers -= handler;
	}

	/// <summary>
	/// Bounds are invalidated first, then a redraw is requested; without a controller only the
	/// invalidation happens.
	/// </summary>
	public void Refresh() {
		InvalidateTransforms();
		if (controller != null) {
			controller.InvokeRedraw();
		}
	}
	public void InvalidateTransforms() {
		viewBounds.Invalidate();
		// The sibling follows this view's horizontal range, so its bounds are invalidated along
		// with these.
		if (this.GetOwner() != null && this.GetOwner().GetSiblingGraph() != null) {
			this.GetOwner().GetSiblingGraph().GetData().viewBounds.Invalidate();
		}
	}
	public GraphSurface GetSurface() {
		return surface;
	}
	public IGraphHost GetHost() {
		return host;
	}
	public void SetCursorProvider(GraphController graphController) {
		controller = graphController;
	}
  public AxisLabelFormatter GetLabelFormatter() {
    return labelFormatter;
  }
	private void OnRedrawRequested(object sender, EventArgs e) {
		this.Redraw();
	}
	public void Redraw() {
		surface.Repaint();
	}
	internal AxisLayout GetAxisLayout() {
		return axisLayout;
	}
	public AxisSet GetAxisSet() {
		return axisSet;
	}
	/// <summary>
	/// Each call builds a new zoom controller, so the limits set in CreateZoomController apply.
	/// Panning works on the current plot-area size.
	/// </summary>
	public ZoomPanDragHandler CreatePainter() {
		ZoomController zoom = CreateZoomController();
		GraphPan pan = new GraphPan(this.GetYTransform(), this.GetXTransform(), axisLayout.PlotArea().Size);
		return new ZoomPanDragHandler(zoom, pan, updateScope);
	}
	/// <summary>
	/// The limits are stored in fields and so carry over to later calls. A persistence view caps
	/// both axes at 4. A spectrum view caps X at 100000, or at the current cap when that is
	/// smaller. Other view types keep whatever the fields already hold.
	/// </summary>
	public ZoomController CreateZoomController() {
		if (appearance.GetViewType() == ViewType.PersistanceView) {
			maxXZoom = 4;
			maxYZoom = 4;
		}
		if (appearance.GetViewType() == ViewType.SpectrumView) {
			maxXZoom = Math.Min(100000f, maxXZoom);
		}
		return new ZoomController(this.GetYTransform(), this.GetXTransform(), axisLayout, maxXZoom, maxYZoom);
	}
	public void EndUpdate() {
		updateScope.EndUpdate();
	}
	public MarqueeZoom CreateDrawer() {
		ZoomController zoom = CreateZoomController();
		return new MarqueeZoom(axisLayout, zoom, xorDrawer, updateScope);
	}
	internal GraphTransform GetYTransform() {
		return yTransform;
	}
	/// <summary>
	/// Read from the X axis row's view on each call, so it follows that view; the Y transform is a
	/// field.
	/// </summary>
	internal GraphTransform GetXTransform() {
		return axisLayout.XAxisRow().View().Transform();
	}
	internal bool ContainsSeries(Series series) {
		return !(axisSet.FindRenderer(series) == null);
	}
	public void ResetZoom() {
		// Both zooms are set to 1 without setting offsets here, then the view is refreshed.
		this.GetXTransform().SetZoom(1d);
		this.GetYTransform().SetZoom(1d);
		Refresh();
	}
	public void ResetView() {
		viewBounds.Reset();
		Refresh();
	}
	public bool IsZoomed() {
		return viewBounds.IsZoomed();
	}
	/// <summary>
	/// Puts each series' own axis view back to offset 0 and zoom 1, then refreshes once after the
	/// loop.
	/// </summary>
	public void ResetSeriesOffsets() {
		AxisView view;
		foreach (Series series in axisSet.AllSeries()) {
			view = axisSet.ViewFor(series);
			view.Offset = 0d;
			view.Zoom = 1d;
		}
		Refresh();
	}
	public void SetTransformOptions(IXorDrawer drawer) {
		xorDrawer = drawer;
	}
	public void RaiseCursorKey(object cursorKey) {
		// Null means no handler is registered; the registered handlers are called in subscription
		// order.
		if (cursorKeyHandlers != null) {
			cursorKeyHandlers(cursorKey);
		}
	}
	public Cursor GetCursor() {
		return controller.GetCursor();
	}
	public DrawingFactory GetDrawingFactory() {
		return drawingFactory;
	}
	public SeriesRegistry GetSeriesCollection() {
		return seriesRegistry;
	}
	public int GetSeriesIndex(Series series) {
		return axisLayout.RenderOptions().GetSeriesIndex(series);
	}
	public AxisDataRegistry CreateSeriesPainter(ChannelManager channels) {
		return new AxisDataRegistry(this, deviceModel, channels);
	}
	/// <summary>
	/// Returns true in every case. The stored size is what UpdateLayout and ResizeGraph use; the
	/// layout is also rescaled to the standard label width.
	/// </summary>
	public bool SetGraphSize(Size size) {
		graphSize = size;
		axisLayout.SetClientSize(size);
		axisLayout.ApplyScale(axisLayout.StandardLabelSize().Width);
		return true;
	}
	internal IEnumerable<Series> GetSeries() {
		return seriesById.Values;
	}
	internal Dictionary<Guid, Series> GetSeriesById() {
		return seriesById;
	}
	/// <summary>
	/// Points the axis set at the X axis row's view and sets the flag that IsDirty reports; nothing
	/// in this class clears it.
	/// </summary>
	public void MarkDirty() {
		axisSet.SetTimeView(axisLayout.XAxisRow().View());
		dirty = true;
	}
	internal ViewState SaveViewState() {
		// One AxisState listens to the time axis view, plus one for each series whose axis is not
		// the time axis; RestoreViewState removes these listeners. When a series has no view, the
		// state is returned at once without the series after it.
		ViewState state = new ViewState();
		state.SetTimeState(new AxisState());
		axisSet.TimeAxis().AxisView.AddChangeListener(state.TimeState());
		AxisState seriesState;
		AxisView view;
		foreach (Series series in seriesById.Values) {
			if (axisSet.FindRenderer(series) != axisSet.TimeAxis()) {
				seriesState = new AxisState();
				view = axisSet.ViewFor(series);
				if (view == null) {
					return state;
				}
				view.AddChangeListener(seriesState);
				state.SetSeriesState(series, seriesState);
			}
		}
		return state;
	}
	internal TransformSnapshot[] SaveTransforms() {
		// Index 0 holds the X transform and index 1 the Y transform; RestoreTransforms reads them
		// in the same order.
		TransformSnapshot[] snapshots = new TransformSnapshot[2];
		snapshots[0] = new TransformSnapshot();
		snapshots[1] = new TransformSnapshot();
		this.GetXTransform().SaveTo(snapshots[0]);
		this.GetYTransform().SaveTo(snapshots[1]);
		return snapshots;
	}
	internal void RestoreViewState(ViewState state) {
		// Detaches the listeners that SaveViewState attached, skipping series that have no saved
		// state or no view.
		axisSet.TimeAxis().AxisView.RemoveChangeListener(state.TimeState());
		AxisState seriesState;
		AxisView view;
		foreach (Series series in seriesById.Values) {
			seriesState = state.GetSeriesState(series);
			if (seriesState != null) {
				view = axisSet.ViewFor(series);
				if (view != null) {
					view.RemoveChangeListener(seriesState);
				}
			}
		}
	}
	internal void RestoreTransforms(TransformSnapshot[] snapshots) {
		this.GetXTransform().RestoreFrom(snapshots[0]);
		this.GetYTransform().RestoreFrom(snapshots[1]);
	}
	public double GetViewLeft() {
		return viewBounds.Left();
	}
	public double GetViewTop() {
		return viewBounds.Top();
	}
	public double GetViewRight() {
		return viewBounds.Right();
	}
	public bool IsDirty() {
		return dirty;
	}
	public AxisTransform GetSeriesState(Series series) {
		if (axisSet == null) {
			return null;
		}
		AxisView view = axisSet.ViewFor(series);
		if (view == null) {
			return null;
		}
		return view.Transform;
	}
	public void SetViewMinY(double value) {
		viewBounds.SetMinY(value);
	}
	public void SetViewMaxY(double value) {
		viewBounds.SetMaxY(value);
	}
	public void SetViewBounds(double first, double second, double third, double fourth) {
		viewBounds.SetBounds(first, second, third, fourth);
	}
	public void SetSeriesOffset(Series series, double offset) {
		// A null series is ignored; otherwise the series' own axis view takes the offset and the
		// view refreshes.
		if (series != null) {
			axisSet.ViewFor(series).Offset = offset;
			Refresh();
		}
	}
	public double GetSeriesOffset(Series series) {
		if (series != null) {
			return axisSet.ViewFor(series).Offset;
		}
		return 0;
	}
	public double GetSeriesScale(Series series) {
		if (series != null) {
			return axisSet.ViewFor(series).Offset;
		}
		return 0;
	}
	public void SetSeriesScale(Series series, double scale) {
		if (series != null) {
			axisSet.ViewFor(series).Zoom = scale;
			Refresh();
		}
	}
	public double GetSeriesMultiplier(Series series) {
		// A null series gives 1, the neutral zoom.
		if (series != null) {
			return axisSet.ViewFor(series).Zoom;
		}
		return 1;
	}
	public Series FindSeriesByIndex(int index) {
		// Returns the first series whose source index matches, or null when none does.
		foreach (Series series in axisSet.AllSeries()) {
			if (series.SourceIndex() == index) {
				return series;
			}
		}
		return null;
	}
	public double GetViewBottom() {
		return viewBounds.Bottom();
	}
	public void AddViewChanged(EventHandler handler) {
		viewBounds.AddChanged(handler);
	}
	public void RemoveViewChanged(EventHandler handler) {
		viewBounds.RemoveChanged(handler);
	}
	public void ResizeGraph() {
		// The layout width is resized first, then the time axis view gets the X row's transform,
		// and only then does UpdateLayout run, so it sees the new width.
		axisLayout.ResizeWidth((float)graphSize.Width);
		axisSet.TimeAxisView().SetGraphTransform(axisLayout.XAxisRow().View().Transform());
		UpdateLayout();
	}
	public bool IsInteractive() {
		return interactive;
	}
	public void SetInteractive(bool value) {
		interactive = value;
	}
	public bool IsFrozen() {
		return frozen;
	}
	public AxisFactoriser GetAxisFactoriser() {
		return axisSet.AxisFactoriser();
	}
	internal INumberFormatter GetNumberFormatter() {
		return axisSet.NumberFormatter();
	}
	public GraphStyle GetStyle() {
		return appearance.GetStyle();
	}
	public void RegisterSeries() {
		// Adds axis-set series that are not yet in the dictionary; existing entries are kept and
		// none are removed.
		foreach (Series series in axisSet.AllSeries()) {
			if (!seriesById.ContainsKey(series.Id())) {
				seriesById.Add(series.Id(), series);
			}
		}
	}
	/// <summary>
	/// Clears the dictionary and rebuilds it from the axis set, nulling each series' render state
	/// so that its drawable is rebuilt.
	/// </summary>
	public void ReloadSeries() {
		deviceModel.ReapplyInitial();
		seriesById.Clear();
		foreach (Series series in axisSet.AllSeries()) {
			if (!seriesById.ContainsKey(series.Id())) {
				seriesById.Add(series.Id(), series);
				series.SetRenderState(null);
			}
		}
	}
	public void AttachLayers(PlotSurfaceBase layers, bool withAxes) {
		// The bounds element is always added; axis elements only when withAxes is set.
		GraphBoundsElement boundsElement = new GraphBoundsElement(plotArea, this);
		layers.AddElement(boundsElement);
		if (!withAxes) {
			return;
		}
		// Without shared axes, each slot gets a left column and a right column. With shared axes
		// there is a single element for slot 0 of the left side. The X axis row is added last and
		// kept in axisRow.
		if (!sharedAxis) {
			LayoutColumnElement leftColumn;
			LayoutColumnElement rightColumn;
			for (int slot = 0; slot < SlotLayout.SlotCount; slot = slot + 1) {
				leftColumn = new LayoutColumnElement(axisLayout.LeftSide(), slot, drawingFactory, chart, axisPainters);
				layers.AddElement(leftColumn);
				rightColumn = new LayoutColumnElement(axisLayout.RightSide(), slot, drawingFactory, chart, axisPainters);
				layers.AddElement(rightColumn);
			}
		} else {
			SharedAxisElement sharedElement = new SharedAxisElement(axisLayout.LeftSide(), 0, drawingFactory, chart, this);
			layers.AddElement(sharedElement);
		}
		axisRow = new AxisRowElement(axisLayout, axisLayout.XAxisRow(), this);
		layers.AddElement(axisRow);
	}
	public AxisPanner GetPanner() {
		// Null unless axes are shared and the finder returns a first series; the panner comes from
		// the painter factory for that series.
		if (!this.HasSharedAxis()) {
			return null;
		}
		AxisFinder finder = new AxisFinder(this);
		Series series = finder.FindFirstAxis();
		if (series == null) {
			return null;
		}
		return axisPainters.PaintFor(series);
	}
	public void UpdateLayerVisibility(PlotSurfaceBase layers) {
		// Does nothing without shared axes. Otherwise the X axis row elements are hidden while the
		// sibling shows a scope and shown when it does not.
		if (sharedAxis) {
			bool siblingShowsScope = false;
			if (owner != null && owner.GetSiblingGraph() != null) {
				foreach (SubViewType subView in owner.GetSiblingGraph().GetActiveSubViews()) {
					if (subView == SubViewType.Scope) {
						siblingShowsScope = true;
						break;
					}
				}
			}
			List<IGraphicSelectable> elements = layers.GetElements(false);
			foreach (IGraphicSelectable element in elements) {
				if (element is AxisRowElement) {
					((AxisRowElement)element).SetVisible(!siblingShowsScope);
				}
			}
		}
	}
	private readonly ChartBase chart;
	private readonly GraphSurface surface;
	private readonly AxisSet axisSet;
	private readonly AxisRowRenderer axisRowRenderer;
	private readonly AxisPainterFactory axisPainters;
	private readonly IGraphHost host;
	private readonly UpdateScope updateScope;
	private readonly AxisLabelFormatter labelFormatter;
	private readonly ViewBounds viewBounds;
	private readonly SeriesRegistry seriesRegistry;
	private bool dirty;
	private bool interactive;
	private bool layoutPending;
	private GraphController controller;
	private IXorDrawer xorDrawer;
	/// <summary>
	/// Zoom caps passed to each new ZoomController; CreateZoomController changes them according to
	/// the view type.
	/// </summary>
	private float maxYZoom;
	private readonly AxisLayout axisLayout;
	private MsoStore viewSettings;
	private AxisRowElement axisRow;
	private bool sharedAxis;
	/// <summary>
	/// Series by id; its values feed layout and drawing. RegisterSeries and ReloadSeries fill it
	/// from the axis set.
	/// </summary>
	private readonly Dictionary<Guid, Series> seriesById;
	private readonly bool frozen;
	private CursorKeyHandler cursorKeyHandlers;
	private readonly bool _isClipped;
	private AxisTransform savedTransform;
	private System.Drawing.Size graphSize;
	private readonly AppearanceProxy appearance;
	private float maxXZoom;
	private readonly DeviceModelSelector deviceModel;
	private SortedList<int, int> channelOrder;
	private RenderedHandler renderedHandlers;
	private System.Drawing.Graphics renderTarget;
}
