using System;

internal class WeakOwnerState
{
    private int ownerId;
    private int generation;
    private WeakReference owner;
    private object state;
}

internal class SampleCounter
{
    public int Total;
}

internal partial class ChannelDisposer : IDisposable
{
    private IDocumentWindow documentWindow;
}
