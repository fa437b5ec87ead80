using System;

/// <summary>
/// UpdateScope's construction: it watches the graph's horizontal (outer) and vertical (inner)
/// transforms, so a zoom or pan made during an interaction is refreshed once at its end.
/// </summary>
internal partial class UpdateScope
{
  private readonly TransformWatch outerScope;
  private readonly TransformWatch innerScope;

  public UpdateScope(GraphView graphView, GraphTransform xTransform, GraphTransform yTransform) {
    this.graphView = graphView;
    outerScope = new TransformWatch(xTransform, OnTransformChanged);
    innerScope = new TransformWatch(yTransform, OnTransformChanged);
  }

  private void OnTransformChanged(object sender, EventArgs e) {
    pendingRefresh = true;
  }

  private sealed class TransformWatch {
    private readonly GraphTransform transform;
    private readonly EventHandler handler;

    public TransformWatch(GraphTransform transform, EventHandler handler) {
      this.transform = transform;
      this.handler = handler;
      transform.AddChanged(handler);
    }

    public void Release() {
      transform.RemoveChanged(handler);
    }
  }
}
