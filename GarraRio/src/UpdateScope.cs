/*
 * Tracks a pending refresh for a graph view. EndUpdate refreshes only when one is pending, while
 * ForceRefresh always refreshes; both clear the flag before refreshing. Dispose releases the outer
 * scope, then the inner one.
 */
using System;
using System.Windows.Forms;

using Velbebex;

internal partial class UpdateScope : IDisposable {
  private readonly GraphView graphView;
  private bool pendingRefresh;

  public void EndUpdate() {
    if (pendingRefresh) {
      pendingRefresh = false;
      graphView.Refresh();
    }
  }

  public void ForceRefresh() {
    pendingRefresh = false;
    graphView.Refresh();
  }

  public void Dispose() {
    outerScope.Release();
    innerScope.Release();
  }
}
