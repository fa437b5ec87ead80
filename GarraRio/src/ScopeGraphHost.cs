/*
 * Drives redraws of a graph window and owns the teardown of its child controls and
 * GraphController. UpdateScope commits the back buffer on every call. RedrawScope resets the view
 * when needed and then has the window draw its back buffer. The finalizer path skips all managed
 * cleanup.
 */
using System;
using System.Windows.Forms;

internal class ScopeGraphHost : IDisposable
{
  private bool m_disposed;
  private readonly IGraphWindow m_scopeElement;
  private readonly GraphController m_scopeGraph;

  public ScopeGraphHost(IGraphWindow gui, GraphController scopeGraph)
  {
    m_scopeElement = gui;
    m_scopeGraph = scopeGraph;
  }
  ~ScopeGraphHost()
  {
    Dispose(false);
  }
  #region IDisposable Members
  public void Dispose()
  {
    Dispose(true);
    System.GC.SuppressFinalize(this);
  }
  private void Dispose(bool disposing)
  {
    if (m_disposed)
      return;

    if (disposing)
    {
      // Children are copied to an array first, because disposing a child removes it from Controls
      // and would change the collection mid-loop.
      Control[] controls = new Control[HostControl.Controls.Count];
      HostControl.Controls.CopyTo(controls, 0);
      foreach (Control control in controls)
        control.Dispose();

      HostControl.Controls.Clear();
      m_scopeGraph.Dispose();
    }
    m_disposed = true;
  }
  #endregion

  public GraphController GetGraphController()
  {
    return m_scopeGraph;
  }
  public void UpdateScope(AxisDataRegistry item)
  {
    // Refresh and redraw run only when the item holds data, with updates suppressed around them;
    // the commit below runs in every case.
    if (item != null && item.a() != null)
    {
      m_scopeGraph.GetDrawingFactory().SuppressUpdates(true);
      m_scopeGraph.RefreshGraph();
      m_scopeGraph.RedrawBackBuffer();
      m_scopeGraph.GetDrawingFactory().SuppressUpdates(false);
    }

    m_scopeGraph.CommitBackBuffer();
  }
  public void RedrawScope()
  {
    m_scopeGraph.ResetViewIfNeeded();
    m_scopeElement.DrawBackBuffer();
  }

  #region Private methods
  private Control HostControl
  {
    get { return m_scopeElement as Control; }
  }
  #endregion
}
