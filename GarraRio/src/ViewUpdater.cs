/*
 * Feeds acquisition results into graph views. Graphs are tracked together with their sibling graph
 * when the sibling's data has a group, and a data change on any tracked graph refreshes them all.
 * Drawing runs on the UI thread: UpdateGraphs(frame) posts itself there, draws only if the frame
 * is still the pending one in _transform, and for each graph passes the per-channel results in
 * _channelResults to its axis registry, redraws, and hands the last capture header to the view's
 * measurements. The results are cleared after each pass, under the same lock used to read them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velbebex.GarraRio.Properties;

internal sealed partial class ViewUpdater : IDisposable
{
    #region Members
    private readonly BufferSynchroniser _scope;
    private bool _stickySwitch;
    private readonly List<ScopeViewBase> _viewports;
    private AcquisitionState _acquisitionInfo;
    /// <summary>
    /// While true, over-voltage from ungrouped captures is shown; UpdateGraphs resets it after each
    /// pass.
    /// </summary>
    private bool _clearMaxima;
    private readonly CaptureWindow2 _vProcessor;
    /// <summary>
    /// The frame awaiting drawing, guarded by _transformSetLock. A posted UpdateGraphs call whose
    /// frame is no longer this one returns, and a drawing call resets it to null so each frame is
    /// drawn once.
    /// </summary>
    private BufferSynchroniser.SyncNode _transform;
    private readonly DataSource _dataSource;

    /// <summary>
    /// Results keyed by channel Guid, read and cleared under _globalResLock.
    /// </summary>
    private readonly Dictionary<Guid, AcquisitionResult> _channelResults;
    readonly object _globalResLock;
    readonly object _transformSetLock;
    #endregion // Members

    #region Construction and destruction

    ~ViewUpdater()
    {
        Dispose(false);
    }

    public void Dispose()
    {
        Dispose(true);
    }

    /// <summary>
    /// Stops tracking the graph that raised the event; senders other than GraphView2 are ignored by
    /// UntrackChild.
    /// </summary>
    private void HandleVisibleTabChanged( object sender, EventArgs e )
    {
        UntrackChild((ScopeViewBase)sender);
    }

    #endregion // Construction and destruction

    #region Public Methods

    /// <summary>
    /// Keeps only GraphView2 children, each followed by its sibling graph when the sibling's data
    /// has a group, then calls the four-argument overload with false.
    /// </summary>
    public void RefreshGraphs( AcquisitionState info, IEnumerable<ScopeViewBase> viewports, BufferSynchroniser.SyncNode transform )
    {
        List<ScopeViewBase> viewportsInScope = new List<ScopeViewBase>();
        foreach ( ScopeViewBase child in viewports )
        {
            GraphView2 parentVp = child as GraphView2;
            if (parentVp != null)
            {
                viewportsInScope.Add(parentVp);
                if (parentVp.GetSiblingGraph() != null && parentVp.GetSiblingGraph().GetData().HasGroup())
                {
                    viewportsInScope.Add(parentVp.GetSiblingGraph());
                }
            }
        }
        RefreshGraphs(info, viewportsInScope, false, transform);
    }

    /// <summary>
    /// Ignores anything that is not a GraphView2. Removing the handler before adding it keeps it
    /// from being attached twice when a graph is tracked again.
    /// </summary>
    internal void TrackChild(ScopeViewBase viewport)
    {
        GraphView2 vp = viewport as GraphView2;
        if (vp == null)
        {
            return;
        }

        vp.RemoveDataChanged(HandleDataChanged);
        vp.AddDataChanged(HandleDataChanged);
        _viewports.Add(vp);

        if (vp.GetSiblingGraph() != null && vp.GetSiblingGraph().GetData().HasGroup())
        {
            vp.GetSiblingGraph().RemoveDataChanged(HandleDataChanged);
            vp.GetSiblingGraph().AddDataChanged(HandleDataChanged);
            _viewports.Add(vp.GetSiblingGraph());
        }
    }

    /// <summary>
    /// Mirrors TrackChild; the sibling is released only if its data still has a group at this
    /// moment.
    /// </summary>
    public void UntrackChild(ScopeViewBase viewport)
    {
        GraphView2 vp = viewport as GraphView2;
        if (vp == null)
        {
            return;
        }

        vp.RemoveDataChanged(HandleDataChanged);
        _viewports.Remove(vp);

        if (vp.GetSiblingGraph() != null && vp.GetSiblingGraph().GetData().HasGroup())
        {
            vp.GetSiblingGraph().RemoveDataChanged(HandleDataChanged);
            _viewports.Remove(vp.GetSiblingGraph());
        }
    }

    #endregion // Public Methods

    #region Private Methods

    /// <summary>
    /// Refreshes all tracked graphs with the last stored acquisition state and no frame.
    /// </summary>
    private void HandleDataChanged(object sender, EventArgs e)
    {
        RefreshGraphs(_acquisitionInfo, _viewports, null);
    }

    /// <summary>
    /// Refreshes with true, then resets each display; the cast in the loop relies on TrackChild
    /// adding only GraphView2 instances.
    /// </summary>
    private void ResetGraphs()
    {
        RefreshGraphs(_acquisitionInfo, _viewports, true, null);
        foreach (GraphView2 viewport in _viewports)
        {
            viewport.ResetDisplay();
        }
    }

    /// <summary>
    /// False for null input. The trigger applies only in Spectrum trigger mode on a spectrum view;
    /// then the view shows the spectrum-trigger status message, otherwise its message is cleared
    /// with null.
    /// </summary>
    private static bool SetSpectrumAnalyserTrigger( AcquisitionState info, GraphView2 viewport )
    {
        if ( info == null || viewport == null )
        {
            return false;
        }

        bool triggerCanBeApplied = info.DeviceModel.a().TriggerConfig.CurrentMode == Velbebex.Common.Dal.TriggerMode.Spectrum && viewport.ViewType == Velbebex.GarraRio.ViewType.SpectrumView;

        viewport.SetErrorMessage( triggerCanBeApplied ? Velbebex.GarraRio.Properties.Resources.SpectrumTriggerEnabledStatusMessage() : null);

        return triggerCanBeApplied;
    }

    private void UpdateGraphs(BufferSynchroniser.SyncNode frame)
    {
        // Updates are marshalled to the UI thread first; the calling pool thread does not wait for
        // the marshalled call (waiting, while the UI thread runs a command, left the pool no thread).
        if (UiInvoker.IsInvokeRequired())
        {
            // The lambda captures the frame so the UI-thread call can still compare it with
            // _transform.
            MethodInvoker method = () => UpdateGraphs(frame);
            UiInvoker.BeginOnUiThread(method, null);
            return;
        }

        // The frame is taken under the graphs' lock, so a DrawNow that holds it draws the frame itself.
        lock (_graphsLock)
        {
            lock (_transformSetLock)
            {
                // Another frame has replaced this one, or it was already drawn, so this call does
                // nothing.
                if (!ReferenceEquals(frame, _transform))
                {
                    return;
                }
                _transform = null;
            }

            UpdateGraphs();

            // Iterates over a copy, so the loop is unaffected if a refresh changes the list.
            foreach (GraphView2 viewport in _viewports.ToArray())
            {
                viewport.RefreshTrace();
            }
        }
    }

    /// <summary>
    /// When updating the drawing rectangles on a separate thread we get problems.
    /// </summary>
    private void UpdateGraphs()
    {
        // Grouped graphs use their group's digital channels, others their active channels; a
        // channel with no result or an empty one is skipped.
        foreach (KeyValuePair<GraphView2, AxisDataRegistry> pair in _graphRegistries)
        {
            AxisDataRegistry registry = pair.Value;
            GraphView2 graph = pair.Key;
            List<IChannelSource> sources = graph.GetData().HasGroup()
                ? new List<IChannelSource>(graph.GetData().GetGroup().GetDigitalChannels())
                : new List<IChannelSource>(graph.ViewChannelStore.GetActiveChannels());
            // For grouped graphs only the first usable result builds the renderer; later ones only
            // confirm one exists.
            IDrawable drawable = null;
            bool hasDrawable = false;
            CaptureSignature capture = null;

            foreach (IChannelSource source in sources)
            {
                AcquisitionResult result;
                lock( _globalResLock )
                {
                    if ( !_channelResults.TryGetValue( source.Guid, out result ) || result.IsEmpty() )
                    {
                        // Leaving the lock block by continue still releases the lock before the
                        // next channel.
                        continue;
                    }
                }

                // Results without decimation settings are skipped entirely.
                if (result.Header.GetDecimationSettings() != null)
                {
                    if (graph.GetData().HasGroup())
                    {
                        IndexedSampleData indexedData = result.Data as IndexedSampleData;
                        ChannelResult sampleBlock = result.Data as ChannelResult;
                        if (indexedData != null)
                        {
                            if (drawable == null)
                            {
                                // The extra-sample count is scaled by the decimation ratio: 1000
                                // extra samples at a ratio of 4 give 250.
                                drawable = new DigitalTraceRenderer(indexedData, (int)(_dataSource.ExtraSamples / result.Header.GetDecimationSettings().DownSampleRatio));
                            }
                            hasDrawable = true;
                        }
                        else if (sampleBlock != null)
                        {
                            if (drawable == null)
                            {
                                drawable = new AnalogTraceRenderer(sampleBlock, (int)(_dataSource.ExtraSamples / result.Header.GetDecimationSettings().DownSampleRatio));
                            }
                            hasDrawable = true;
                        }
                    }
                    else
                    {
                        // Over-voltage shows only in a pass where _clearMaxima is set and the
                        // decimation settings also carry capture data with a flagged channel.
                        ICaptureData captured = result.Header.GetDecimationSettings() as ICaptureData;
                        if (_clearMaxima && captured != null && captured.OverVoltage.HasAnyChannel)
                        {
                            graph.ShowOverVoltage(captured.OverVoltage);
                        }
                        // The cast requires each active channel of an ungrouped graph to be a
                        // Channel2.
                        AxisDataRegistry.AddChannelResult(registry, result, (Channel2)source);
                        // Each ungrouped channel overwrites this, so the header of the last
                        // channel processed is the one measured.
                        capture = result.Header;
                    }
                }
            }

            if (hasDrawable)
            {
                // Sent once per graph after all its channels, and only when a renderer was built.
                AxisDataRegistry.BroadcastDataBlock(registry, drawable);
            }
            // Redraws even when no channel had a result.
            registry.RedrawAll();
            // The view's measurements take each capture it shows.
            if (capture != null && graph.GetMeasurementHost != null)
            {
                graph.GetMeasurementHost.MeasurementManager.ProcessCapture(capture);
            }
        }

        // Each pass consumes the results: clearing them after every graph is drawn means a later
        // pass without new results adds nothing to the registries.
        lock( _globalResLock )
        {
            _channelResults.Clear();
        }

        _clearMaxima = false;
    }
    #endregion // Private Methods
}
