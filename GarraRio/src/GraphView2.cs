using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Velbebex;
using Velbebex.GarraRio;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;

/// <summary>
/// This class provides the graph display.
/// An instance is created for each viewport within a multiple viewport window.
/// Main features are:
///     - Graph can be printed or exported to file.
/// </summary>
internal partial class GraphView2 : ScopeViewBase
{

    #region Custom Events ========================================================================================

    /// <summary>
    /// Event triggered when the channel map of the view has changed.
    /// </summary>
    public event EventHandler DataChanged;

    /// <summary>
    /// Event triggered when the view has been refreshed.
    /// </summary>
    public event EventHandler Refreshed;

    #endregion

    /// <summary>
    /// Forwards a mouse down on the graph to the registered handler.
    /// </summary>
    private void HandleGraphMouseDown(object sender, MouseEventArgs e)
    {
        // Same forwarding as the tail of HandleGraphClick; nothing happens while no handler is
        // registered.
        if (this.mouseDownHandler != null)
        {
            this.mouseDownHandler.Invoke();
        }
    }

    /// <summary>
    /// Gets the graph view that holds the displayed data.
    /// </summary>
    public GraphView GetData()
    {
        {
            return this.dataSource;
        }
    }

    /// <summary>
    /// Gets the measurement host.
    /// </summary>
    public MeasurementView GetMeasurementHost
    {
        get
        {
            return this.measurementHost;
        }
    }

    /// <summary>
    /// Gets the markers of this graph.
    /// </summary>
    public MarkerGroup GetMarkers()
    {
        {
            return this.markers;
        }
    }

    /// <summary>
    /// Gets the sibling graph.
    /// </summary>
    public GraphView2 GetSiblingGraph()
    {
        {
            return this.siblingGraph;
        }
    }

    /// <summary>
    /// Sets the sibling graph.
    /// </summary>
    public void SetSiblingGraph(GraphView2 value)
    {
        {
            this.siblingGraph = value;
        }
    }

    #region Standard interface ==================================================================================
    /// <summary>
    /// Specifies that this should print to the printer device.
    /// </summary>
    /// <param name="printer"></param>
    public override void Print(DisplaySettings printer)
    {
        printer.SetGraphFacade(this);
        printer.SetMarkers(this.markers);
        // Dereferences currentTrace without a check, so Print must only be called after
        // GetOrCreateTrace or CreateTrace has built a trace.
        printer.SetTimeStamp(this.currentTrace.RenderProgress.TimeStamp);

        if (this.measurementHost != null)
        {
            printer.SetMeasurements(this.measurementHost.GetLayout().GetMeasurements());
        }

        printer.SetGraph(this.GetData());
        // The sibling is only printed alongside when it shows digital data; an analog sibling is
        // left out of this printout.
        if (this.GetSiblingGraph() != null && this.GetSiblingGraph().GetData().IsDigital())
        {
            printer.SetSiblingGraphFacade(this.GetSiblingGraph());
            printer.SetSiblingMarkers(this.GetSiblingGraph().GetMarkers());
            printer.SetSiblingGraph(this.GetSiblingGraph().GetData());
        }
    }

    /// <summary>
    /// Specifies that this should export to an image.
    /// </summary>
    /// <param name="image"></param>
    public override void Export(ImageRenderer image)
    {
        image.SetStore(this);
        image.SetPrimaryLayer(this.GetData());
        // Same digital-only rule as Print, so an exported image and a printout hold the same
        // layers.
        if (this.GetSiblingGraph() != null && this.GetSiblingGraph().GetData().IsDigital())
        {
            image.SetSecondaryStore(this.GetSiblingGraph());
            image.SetSecondaryLayer(this.GetSiblingGraph().GetData());
        }
    }
    #region Properties ---------------------------------------------------------------------------------------------

    /// <summary>
    /// Specifies if this viewport is for waveforms or spectrum analyzer
    /// </summary>
    public override ViewType ViewType
    {
        get
        {
            return this.viewType;
        }
    }

    /// <summary>
    /// Gets the channel store
    /// </summary>
    public override ChannelManager ViewChannelStore
    {
        get
        {
            return this.viewChannelStore;
        }
    }
    /// <summary>
    /// Gets the decoding store
    /// </summary>
    public override ChannelStore SerialDecodingStore
    {
        get
        {
            return this.serialDecoding;
        }
    }

    /// <summary>
    /// Gets the MSO store.
    /// </summary>
    /// <value></value>
    public override MsoStore MSOStore
    {
        get
        {
            // Reads through dataSource every time, so this is null whenever the data source has no
            // MSO store.
            return this.dataSource.GetMsoStore();
        }
    }

    public override IIoControl IoControl
    {
        get
        {
            return this.ioControl;
        }
    }
    #endregion ---------------------------------------------------------------------------------------------
    #endregion

    public System.Collections.Generic.List<Velbebex.GarraRio.SubViewType> GetDefaultSubViews()
    {
        return new List<SubViewType> { SubViewType.Analog, SubViewType.Digital };
    }

    public System.Collections.Generic.List<Velbebex.GarraRio.SubViewType> GetActiveSubViews()
    {
        List<SubViewType> returnList = new List<SubViewType>();

        if (this.IsAnalogVisible())
            returnList.Add(SubViewType.Analog);

        if (this.MSOStore != null && this.MSOStore.IsDigitalVisible())
            returnList.Add(SubViewType.Digital);

        // Never returns an empty list: with nothing visible, Analog is reported so callers always
        // have one sub view to lay out.
        if (returnList.Count <= 0)
            returnList.Add(SubViewType.Analog);

        return returnList;

    }

    public void SetSubViewVisible(SubViewType subView, bool visible)
    {
        // Without an MSO store the request is dropped silently, so visibility cannot be changed
        // for that view.
        if (this.MSOStore != null)
            this.MSOStore.SetSubViewVisible(subView, visible);
    }


    public bool IsAnalogVisible()
    {
        {
            // A view without a scope control reads as hidden rather than throwing.
            if (this.scopeControl != null
                && this.scopeControl.Visible)
            {
                return true;
            }
            return false;
        }
    }



    public MeasurementGridPresenter GetMeasurementsView
    {
        get
        {
            if (this.measurementHost != null)
            {
                return this.measurementHost.ChannelLayout;
            }
            else
            {
                return null;
            }
        }
    }

    public GraphController GetRenderer()
    {
        {
            return this.renderer.GetGraphController();
        }
    }


    /// <summary>
    /// Hash and equality both rest only on graphKey, so two instances with the same key count as
    /// one in sets and dictionaries.
    /// </summary>
    public override int GetHashCode()
    {
        return this.graphKey.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(this, obj))
        {
            return true;
        }
        GraphView2 item = obj as GraphView2;
        if (item == null)
        {
            return false;
        }
        // object.Equals treats two null keys as equal, so two keyless graphs compare equal.
        if (!object.Equals(this.graphKey, item.graphKey))
        {
            return false;
        }
        return true;
    }



    #region Public methods ======================================================================================

    /// <summary>
    /// Creates a marker session for the current capture.
    /// </summary>
    public MarkerSession CreateMarkerSession(DrawingFactory factory, IGraphHost host)
    {
        // Returns null while no capture control exists; callers must check before using the
        // session.
        if (this.captureControl != null)
        {
            return new MarkerSession(this.captureControl, factory, host);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Gets the current trace, or creates it when there is none.
    /// </summary>
    public AxisDataRegistry GetOrCreateTrace(AcquisitionState state)
    {
        AxisDataRegistry trace = this.currentTrace;

        // Only the first call builds a trace; later calls reuse it and just bring its series in
        // line with the active channels, over the window's own settings as ReloadSeries reapplies
        // them: a view made after captures would otherwise keep the first one's copy, and its axes
        // would no longer follow the settings.
        if (trace == null)
        {
            trace = this.CreateTrace(state);
        }
        else
        {
            this.traceSettings.ReapplyInitial();
            this.SynchronizeSeries(trace);
        }
        return trace;

    }

    /// <summary>
    /// Generates a new trace and populates it with the current view settings.
    /// </summary>
    public AxisDataRegistry CreateTrace(AcquisitionState state)
    {
        // Replaces any existing trace outright, so series held by the old trace are not carried
        // over.
        this.currentTrace = this.GetRenderer().BuildPlot(this.viewChannelStore);
        this.currentTrace.RenderProgress = state;
        // traceSettings is used without a check and must already be set before a trace is created.
        this.traceSettings.CurrentModel = state.DeviceModel;
        this.SynchronizeSeries(this.currentTrace);
        return this.currentTrace;
    }

    /// <summary>
    /// Gets the current trace.
    /// </summary>
    public AxisDataRegistry GetCurrentTrace
    {
        get
        {
            return this.currentTrace;
        }
    }

    /// <summary>
    /// Resets the display.
    /// </summary>
    public void ResetDisplay()
    {
        if (this.displayReset != null)
        {
            this.displayReset.Reset();
        }
    }

    /// <summary>
    /// Gets a value indicating whether a capture is active.
    /// </summary>
    public bool HasActiveCapture
    {
        get
        {
            return this.captureControl != null && this.captureControl.IsCapturing();
        }
    }

    /// <summary>
    /// Handles a change of the operating mode.
    /// </summary>
    private void HandleModeChanged(bool isActive)
    {
        if (this.modeChangedHandler != null)
        {
            this.modeChangedHandler.Invoke(isActive);
        }
        if (this.displayReset != null)
        {
            this.displayReset.Reset();
        }
    }

    private void HaltCapture()
    {
        if (this.captureControl != null)
        {
            this.captureControl.Stop();
        }
    }

    private void SetBufferStart(int index)
    {
        if (this.captureControl != null)
        {
            this.captureControl.SetBufferStart(index);
        }
    }

    private void SetBufferEnd(int index)
    {
        if (this.captureControl != null)
        {
            this.captureControl.SetBufferEnd(index);
        }
    }

    private void ClearBuffers()
    {
        if (this.captureControl != null && this.captureControl.GetBuffers() != null)
        {
            this.captureControl.GetBuffers().Clear(false);
        }
    }

    /// <summary>
    /// Commits the pending buffer to the trigger, if allowed.
    /// </summary>
    public bool TryCommitPending()
    {
        // With no capture control or no buffers this reports success although nothing was
        // committed.
        if (this.captureControl != null && this.captureControl.GetBuffers() != null)
        {
            // Refusal from CanCommit is the only case that returns false.
            if (!this.captureControl.CanCommit())
            {
                return false;
            }
            int pendingIndex = this.captureControl.GetPendingIndex();
            this.triggerHost.Commit(pendingIndex);
        }
        return true;
    }

    public void FitView()
    {
        if (this.captureControl != null && this.captureControl.GetBuffers() != null)
        {
            this.captureControl.Fit();
        }
    }

    /// <summary>
    /// Gets copies of the annotations for the specified view.
    /// </summary>
    /// <returns></returns>
    public System.Collections.Generic.IEnumerable<SerialPacketAnnotation> GetMeasurementViews(GraphView view)
    {
        if (this.serialDecoding != null)
        {
            // Items of other types in measurementItems are skipped; only serial packet annotations
            // are copied.
            System.Collections.Generic.List<IGraphicSelectable> measList = this.measurementItems.GetTypes(typeof(SerialPacketAnnotation));
            if (measList != null)
            {
                System.Collections.Generic.List<SerialPacketAnnotation> annotationList = new System.Collections.Generic.List<SerialPacketAnnotation>();
                foreach (IGraphicSelectable item in measList)
                {
                    SerialPacketAnnotation realAnnotation = item as SerialPacketAnnotation;
                    if (realAnnotation != null)
                    {
                        // Each copy is bound to the given view and the current time base, so later
                        // changes to the originals do not reach it.
                        SerialPacketAnnotation newAnnotation = new SerialPacketAnnotation(realAnnotation, view, 15, this.channelSettingsValue.GetSettings().GetTimeBase());
                        annotationList.Add(newAnnotation);
                    }
                }
                // Returns null, not an empty sequence, when there is no decoding store or no
                // matching items.
                return annotationList.ToArray();
            }
        }
        return null;
    }

    /// <summary>
    /// Gets the annotation items.
    /// </summary>
    /// <returns></returns>
    public System.Collections.Generic.List<IGraphicSelectable> GetMeasurementItems()
    {
        return this.measurementItems.GetTypes(typeof(SerialPacketAnnotation));
    }

    /// <summary>
    /// Handles the data cache activation event, which turns user annotations on/off
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="markerEventArgs"></param>
    private void HandleMarkerActiveChanged(object sender, DataCacheEventArgs markerEventArgs)
    {
        SerialPacketAnnotation userMarker = null;

        if (markerEventArgs.GetDataCache() == null)
            return;

        // Finds the existing annotation whose series trace holds the cache id; userMarker ends as
        // null when none matches.
        System.Collections.Generic.List<IGraphicSelectable> measList = this.measurementItems.GetTypes(typeof(SerialPacketAnnotation));
        if (measList != null && measList.Count > 0)
        {
            foreach (IGraphicSelectable item in measList)
            {
                userMarker = item as SerialPacketAnnotation;
                if (userMarker != null)
                {
                    if (userMarker.GetSeries().GetTrace().HasId(markerEventArgs.GetDataCache().GetId()))
                    {
                        break;
                    }
                    userMarker = null;
                }
            }
        }

        if (markerEventArgs.GetDataCache().IsActive())
        {
            // Only one annotation per data cache: a new one is added only when the search found
            // none.
            if (userMarker == null)
            {
                // we need to add the annotation to the store
                userMarker = new SerialPacketAnnotation(this.GetData(),
                    this.GetData().GetSeriesCollection(),
                    15,
                    markerEventArgs.GetDataCache(),
                    this.channelSettingsValue.GetSettings().GetTimeBase());

                this.measurementItems.AddEditor(userMarker);

                userMarker.RequestRedraw();
            }
        }
        else if (userMarker != null)
        {
            // Removed from the store before Close so that it is no longer drawn or hit by clicks
            // while it shuts down.
            this.measurementItems.RemoveEditor(userMarker);

            userMarker.Close();
            this.GetData().SetInteractive(true);
            // Redraw so the closed annotation disappears from the trace.
            this.RefreshTrace();
        }
    }
    /// <summary>
    /// Handles a mouse click on the graph.
    /// </summary>
    private void HandleGraphClick(MouseEventDetails details)
    {
        System.Collections.Generic.List<IGraphicSelectable> measList = this.measurementItems.GetTypes(typeof(SerialPacketAnnotation));

        if (measList != null)
        {
            foreach (IGraphicSelectable item in measList)
            {
                SerialPacketAnnotation annotation = item as SerialPacketAnnotation;
                if (annotation != null)
                {
                    // Every annotation receives the click; there is no stop after the first one
                    // handles it.
                    annotation.HandleMouseClick(details);
                }
            }
        }

        if (this.mouseDownHandler != null)
        {
            this.mouseDownHandler.Invoke();
        }
    }

    /// <summary>
    /// The channel map has changed.
    /// </summary>
    private void HandleChannelMapChanged(object sender, ChannelManager.ChannelMapChangedEventArgs e)
    {
        this.NotifyModelUpdated();
    }

    private void NotifyModelUpdated()
    {
        // The flag is reset after the call without try/finally, so an exception in a handler
        // leaves further updates suppressed.
        if (this.DataChanged != null && !this.isRaising)
        {
            // The flag stops recursion when a handler causes another update.
            this.isRaising = true;
            this.DataChanged(this, EventArgs.Empty);
            this.isRaising = false;
        }
    }

    /// <summary>
    /// Resets the renderer.
    /// </summary>
    public void ResetRenderer()
    {
        this.renderer.RedrawScope();
    }
    /// <summary>
    /// Cause the drawing to update.
    /// </summary>
    public void RefreshTrace()
    {
        // Drawing is skipped until the data is ready and a trace exists, so a call before
        // CreateTrace does nothing.
        if (this.GetData().IsReady() && this.currentTrace != null)
        {
            // Drawing is re-enabled first, because a disabled renderer would not show the drawn
            // trace.
            this.EnableDrawUpdate = true;
            this.renderer.UpdateScope(this.currentTrace);
        }
    }

    /// <summary>
    /// Copies the back buffer of the renderer to the display.
    /// </summary>
    public void FlushRenderer()
    {
        this.GetRenderer().CopyBackBuffer();
    }

    /// <summary>
    /// Gets the display mode.
    /// </summary>
    public MarkerStateWriter GetDisplayMode()
    {
        {
            return this.displayMode;
        }
    }

    /// <summary>
    /// Sets the display mode.
    /// </summary>
    public void SetDisplayMode(MarkerStateWriter value)
    {
        {
            this.displayMode = value;
        }
    }

    /// <summary>
    /// Gets the channel settings.
    /// </summary>
    public AppearanceProxy GetChannelSettings()
    {
        {
            return this.channelSettingsValue;
        }
    }

    /// <summary>
    /// Sets a value indicating whether the graph is allowed to update.
    /// </summary>
    /// <value>
    ///     <c>true</c> if enabled; otherwise, <c>false</c>.
    /// </value>
    public override bool EnableDrawUpdate
    {
        set
        {
            this.GetRenderer().SetInvokeEnabled(value);
            // The digital sibling follows the same enabled state so both sub views update
            // together.
            if (this.GetSiblingGraph() != null && this.GetSiblingGraph().GetData().IsDigital())
            {
                this.GetSiblingGraph().GetRenderer().SetInvokeEnabled(value);
            }
        }
    }
    #endregion


    /// <summary>
    /// Sets or clears the error message holder in the graph control
    /// </summary>
    /// <param name="text">
    /// The message to be put in the control
    /// </param>
    public void SetErrorMessage(string text)
    {
        // Null or empty text clears the message; the layout only changes if the label was showing.
        if (string.IsNullOrEmpty(text))
        {
            if (this.errorLabel.Visible)
            {
                // Layout is suspended so the label swap and redocking are applied in one pass
                // instead of flickering.
                this.SuspendLayout();
                this.errorLabel.Visible = false;
                if (this.measurementHost != null)
                {
                    this.measurementHost.GetLayout().Visible = true;
                    this.measurementHost.GetLayout().Dock = DockStyle.Fill;
                }
                this.ResumeLayout(true);
            }
        }
        else if (!this.errorLabel.Visible || this.errorLabel.Text != text)
        {
            this.SuspendLayout();
            this.errorLabel.Visible = true;
            if (this.measurementHost != null)
            {
                this.measurementHost.GetLayout().Visible = false;
                // Undocking the hidden measurement layout lets the Fill-docked label take the
                // whole area.
                this.measurementHost.GetLayout().Dock = DockStyle.None;
            }
            this.errorLabel.Text = text;
            this.ResumeLayout(true);
        }
    }

    /// <summary>
    /// Adds the series to the view and to the markers.
    /// </summary>
    private void AddSeries(Series series)
    {
        // Series and marker are added together so the view and markers stay keyed by the same
        // source index.
        this.GetData().GetSeriesCollection().Add(series);
        this.markerHost.AddSeries(this.GetData(), series.SourceIndex());
    }

    /// <summary>
    /// Removes the marker of the series.
    /// </summary>
    public void RemoveMarker(Series series)
    {
        this.markerHost.RemoveMarker(series.SourceIndex());
    }

    /// <summary>
    /// Hides the marker of the series.
    /// </summary>
    public void HideMarker(Series series)
    {
        this.markerHost.HideMarker(series.SourceIndex());
    }

    /// <summary>
    /// Removes the series with the specified source index from the view and the markers.
    /// </summary>
    private void RemoveSeries(int sourceIndex)
    {
        this.GetData().GetSeriesCollection().Remove(sourceIndex);
        this.markerHost.RemoveSeries(sourceIndex);
    }

    /// <summary>
    /// Brings the series of the specified trace in line with the active channels
    /// </summary>
    /// <param name="trace"></param>
    private void SynchronizeSeries(AxisDataRegistry trace)
    {
        // Starts with every series as unused; each matched series is taken out, and whatever is
        // left is removed at the end.
        IList<Series> unusedSeries = new List<Series>(trace.AxisData.Values);
        Guid matchedId, newId, digitalMatchedId, digitalNewId;

        if (!this.dataSource.IsDigital())
        {
            foreach (Channel2 channel in this.viewChannelStore.GetActiveChannels())
            {
                if (channel.DataSource.IsEnabled)
                {
                    matchedId = Guid.Empty;
                    foreach (Series series in trace.AxisData.Values)
                    {
                        // The selected channel never reuses an existing series, so it always gets
                        // a fresh id and series below.
                        if (series.SourceIndex() == channel.SourceIndex
                            && !ReferenceEquals(this.ViewChannelStore.GetSelectedChannel(), channel))
                        {
                            matchedId = series.Id();
                            this.AddSeries(series);
                            unusedSeries.Remove(series);
                            // The matched series keeps its id, so markers and annotations tied to
                            // it stay valid.
                            trace.AddAxisData(matchedId, channel, this.channelSettingsValue);
                            break;
                        }
                    }

                    // Guid.Empty marks that no series matched this channel.
                    if (matchedId == Guid.Empty)
                    {
                        newId = Guid.NewGuid();
                        trace.AddAxisData(newId, channel, this.channelSettingsValue);
                        this.AddSeries(trace.AxisData[newId]);
                    }
                }
            }
        }
        else if (this.dataSource.GetMsoStore() != null
            && this.dataSource.GetMsoStore().GetDigitalChannels() != null
            && this.dataSource.GetMsoStore().GetDigitalChannels().Count > 0
            && this.dataSource.GetMsoStore().IsDigitalVisible())
        {
            digitalMatchedId = Guid.Empty;
            foreach (Series series in trace.AxisData.Values)
            {
                // Only the first digital channel is matched; a digital view carries one series
                // built from it.
                if (series.SourceIndex() == this.dataSource.GetMsoStore().GetDigitalChannels()[0].SourceIndex)
                {
                    digitalMatchedId = series.Id();
                    this.AddSeries(series);
                    unusedSeries.Remove(series);
                    trace.AddAxisData(digitalMatchedId, this.dataSource.GetMsoStore().GetDigitalChannels()[0], this.channelSettingsValue);
                    break;
                }
            }

            if (digitalMatchedId == Guid.Empty)
            {
                // The id comes from the MSO store rather than a new Guid, so the store can find
                // its own digital series again.
                digitalNewId = this.dataSource.GetMsoStore().GetDigitalSeriesId();
                trace.AddAxisData(digitalNewId, this.dataSource.GetMsoStore().GetDigitalChannels()[0], this.channelSettingsValue);
                this.AddSeries(trace.AxisData[digitalNewId]);
                // The store is handed the full series set and refreshed only when a new digital
                // series was created.
                this.dataSource.GetMsoStore().SetDigitalSeries(this.dataSource.GetSeriesById().Values);
                this.dataSource.GetMsoStore().UpdateDigitalView();
            }
        }

        // Runs for both the analog and digital branches; in a digital view with nothing visible
        // every series is removed.
        foreach (Series series in unusedSeries)
        {
            trace.RemoveAxisDataById(series.Id());
            this.RemoveSeries(series.SourceIndex());
        }

        // The capture control is created lazily, once a selected channel is active.
        if (this.viewChannelStore.GetSelectedChannelIfActive() != null && this.captureControl == null)
        {
            this.CreateCaptureControl();
        }
    }

    /// <summary>
    /// Starts the capture.
    /// </summary>
    public void StartCapture()
    {
        // No null check here, unlike HaltCapture; callers must ensure a capture control exists.
        this.captureControl.Start();
    }

    /// <summary>
    /// Stops the capture.
    /// </summary>
    public void StopCapture()
    {
        this.captureControl.Stop();
    }

    private void InitializeComponent()
    {
        this.errorLabel = new Label();
        this.SuspendLayout();
        //
        // _errorLabel
        //
        this.errorLabel.Dock = DockStyle.Fill;
        this.errorLabel.Location = new Point(0, 0);
        this.errorLabel.Name = "_errorLabel";
        this.errorLabel.Size = new Size(265, 199);
        this.errorLabel.TabIndex = 0;
        this.errorLabel.Text = "label1";
        this.errorLabel.TextAlign = ContentAlignment.MiddleCenter;
        this.errorLabel.Visible = false;
        //
        // Graph
        //
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.None;
        this.BackColor = Color.White;
        this.Controls.Add(this.errorLabel);
        this.Name = "Graph";
        this.Size = new Size(265, 199);
        this.ResumeLayout(false);
    }

}
