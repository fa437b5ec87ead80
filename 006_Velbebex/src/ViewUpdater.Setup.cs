using System;
using System.Collections.Generic;

internal sealed partial class ViewUpdater
{
    private Dictionary<GraphView2, AxisDataRegistry> _graphRegistries;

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
    /// the publication; once all is in, the newest such node draws them (UpdateGraphs).
    /// </summary>
    private void RefreshGraphs(AcquisitionState info, List<ScopeViewBase> viewports, bool clearMaxima, BufferSynchroniser.SyncNode transform)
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
                lock (_globalResLock)
                {
                    _channelResults[id] = result;
                }
            });
        }
        frame.Dispose();
    }
}
