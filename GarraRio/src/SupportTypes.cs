/*
 * Keeps the document window reference held by the disposable channel disposer.
 */
using System;

internal partial class ChannelDisposer : IDisposable
{
    private IDocumentWindow documentWindow;
}
