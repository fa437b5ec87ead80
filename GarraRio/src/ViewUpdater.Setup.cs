using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

internal sealed partial class ViewUpdater
{
    private Dictionary<GraphView2, AxisDataRegistry> _graphRegistries;
    /// <summary> With no UI thread (the command line's windows) the graphs are built and drawn under this lock </summary>
    private readonly object _graphsLock = new object();

    public ViewUpdater(BufferSynchroniser synchroniser, CaptureWindow2 deviceModelAdapters, DataSource dataSource)
    {
        _scope = synchroniser;
        _vProcessor = deviceModelAdapters;
        _dataSource = dataSource;
        _viewports = new List<ScopeViewBase>();
        _channelResults = new Dictionary<Guid, AcquisitionResult>();
        _graphRegistries = new Dictionary<GraphView2, AxisDataRegistry>();
        _globalResLock = new object();
        _transformSetLock = new object();
    }

    private void Dispose(bool disposing)
    {
        if (disposing)
        {
            foreach (ScopeViewBase viewport in _viewports.ToArray())
            {
                UntrackChild(viewport);
            }
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Requests the current buffer element's data of every channel the graphs show, under a node of
    /// the publication; once all is in, the newest such node draws them (UpdateGraphs). The graphs'
    /// traces are their controls' state, so they are built on the UI thread, as they are drawn.
    /// </summary>
    private void RefreshGraphs(AcquisitionState info, List<ScopeViewBase> viewports, bool clearMaxima, BufferSynchroniser.SyncNode transform)
    {
        if (UiInvoker.IsInvokeRequired())
        {
            MethodInvoker method = () => RefreshGraphs(info, viewports, clearMaxima, transform);
            UiInvoker.InvokeOnUiThread(method, null);
            return;
        }
        lock (_graphsLock)
        {
            BuildGraphs(info, viewports, clearMaxima, transform);
        }
    }

    private void BuildGraphs(AcquisitionState info, List<ScopeViewBase> viewports, bool clearMaxima, BufferSynchroniser.SyncNode transform)
    {
        _acquisitionInfo = info;
        _clearMaxima |= clearMaxima;
        BufferElement element = _scope.CurrentElement;
        if (info == null || element == null)
        {
            return;
        }

        Dictionary<GraphView2, AxisDataRegistry> registries = new Dictionary<GraphView2, AxisDataRegistry>();
        List<IChannelSource> sources = new List<IChannelSource>();
        foreach (GraphView2 graph in viewports)
        {
            registries[graph] = graph.GetOrCreateTrace(info);
            sources.AddRange(graph.GetData().HasGroup() ? graph.GetData().GetGroup().GetDigitalChannels() : graph.ViewChannelStore.GetActiveChannels());
        }

        BufferSynchroniser.SyncNode frame = transform != null ? new BufferSynchroniser.SyncNode(transform, UpdateGraphs) : new BufferSynchroniser.SyncNode(_scope, UpdateGraphs);
        lock (_transformSetLock)
        {
            _graphRegistries = registries;
            _transform = frame;
        }
        foreach (IChannelSource source in sources)
        {
            Guid id = source.Guid;
            frame.Request(source, element.GetId(), delegate(AcquisitionResult result)
            {
                // A frame set aside by a newer one (drawn never) leaves its results out of the newer one's.
                lock (_globalResLock)
                {
                    if (ReferenceEquals(frame, _transform))
                        _channelResults[id] = result;
                }
            });
        }
        frame.Dispose();
    }

    /// <summary>
    /// Draws the current buffer element on the UI thread (this one when there is none) before it
    /// returns, for a picture or print made at once: a frame is drawn when its data is in, on the UI
    /// thread, which may be the one asking (a second start's command), and a picture made before
    /// then has no graph or an older one.
    /// </summary>
    internal void DrawNow()
    {
        if (UiInvoker.IsInvokeRequired())
        {
            UiInvoker.InvokeOnUiThread(new MethodInvoker(DrawNow), null);
            return;
        }
        using (ManualResetEvent done = new ManualResetEvent(false))
        lock (_graphsLock)
        {
            BufferSynchroniser.SyncNode parent = new BufferSynchroniser.SyncNode(_scope, delegate(BufferSynchroniser.SyncNode finished) { done.Set(); });
            BuildGraphs(_acquisitionInfo, _viewports, false, parent);
            BufferSynchroniser.SyncNode frame = _transform;
            parent.Dispose();
            done.WaitOne();
            if (frame != null)
            {
                UpdateGraphs(frame);
            }
        }
    }
}
