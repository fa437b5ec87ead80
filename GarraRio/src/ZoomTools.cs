using System.Collections.Generic;

/// <summary>
/// The toolbar's zoom tools over the selected view's graph (ToolbarItemsHost's buttons): the tools
/// pick what a left press on a graph does, 100% and undo act on the selected graph at once. Every
/// zoom can be undone, newest first.
/// </summary>
internal class ZoomTools : VisibilityPresenterBase, IZoomController, IModelPresenter
{
	private readonly ToolbarItemsHost host;
	private readonly MouseController mouse;
	private readonly Stack<KeyValuePair<GraphView, TransformSnapshot[]>> undo = new Stack<KeyValuePair<GraphView, TransformSnapshot[]>>();
	private GraphController graph;

	public ZoomTools(MouseController mouse)
	{
		this.mouse = mouse;
		host = new ToolbarItemsHost(this);
		mouse.Zooming += Save;
	}

	public ToolbarItemsHost Host
	{
		get { return host; }
	}

	/// <summary> The selected view's graph controller; anything else (no graph view) turns the tools off </summary>
	public void SetModel(object model)
	{
		graph = model as GraphController;
		host.SetToolsEnabled(graph != null);
		host.Set100PercentEnabled(graph != null);
		host.SetZoomUndoEnabled(graph != null && undo.Count > 0);
	}

	protected override void DoSetVisibility(bool visibility)
	{
		host.SetVisible(visibility);
	}

	protected override bool Visible
	{
		get { return host.GetVisible(); }
	}

	public void a()
	{
		mouse.SetTool(MouseController.Tool.Select, 1);
	}

	public void b()
	{
		mouse.SetTool(MouseController.Tool.Drag, 1);
	}

	public void c()
	{
		mouse.SetTool(MouseController.Tool.Zoom, 2);
	}

	public void d()
	{
		mouse.SetTool(MouseController.Tool.Marquee, 1);
	}

	public void e()
	{
		mouse.SetTool(MouseController.Tool.Zoom, 0.5);
	}

	public void f()
	{
		Save(graph.GraphView);
		graph.GraphView.ResetZoom();
	}

	public void g()
	{
		KeyValuePair<GraphView, TransformSnapshot[]> last = undo.Pop();
		last.Key.GetXTransform().RestoreFrom(last.Value[0]);
		last.Key.GetYTransform().RestoreFrom(last.Value[1]);
		last.Key.Refresh();
		host.SetZoomUndoEnabled(undo.Count > 0);
	}

	private void Save(GraphView view)
	{
		TransformSnapshot x = new TransformSnapshot();
		TransformSnapshot y = new TransformSnapshot();
		view.GetXTransform().SaveTo(x);
		view.GetYTransform().SaveTo(y);
		undo.Push(new KeyValuePair<GraphView, TransformSnapshot[]>(view, new[] { x, y }));
		host.SetZoomUndoEnabled(true);
	}
}
