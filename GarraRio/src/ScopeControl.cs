/*
 * A WinForms user control that hosts a scope graph. It builds a GraphController over the given
 * view, drawing factory and mouse controller, and wraps that controller in a ScopeGraphHost. A
 * PlotControl child covers the whole control and receives all input and painting; its mouse,
 * layout and paint events go to the controller and to a rubber-band painter registered as a graph
 * object. DrawBackBuffer copies the factory's picture onto that child under a shared draw lock.
 * The explicit Dispose unhooks the child's handlers, detaches the menu and axis layout, then
 * disposes the control once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal partial class ScopeControl : UserControl, IGraphWindow, IDisposable
{
  private readonly ScopeGraphHost m_scopeGui;
  private readonly RubberBandPainter m_scopeCanvas;
  private readonly GraphController m_scopeGraph;
  private readonly PlotControl m_graphicObjectSelectable;
  private bool m_disposed;

  /// <summary>
  /// True only when a controller and its drawing factory both exist and the factory's a() returns
  /// true.
  /// </summary>
  public bool IsReady()
  {
    return this.m_scopeGraph != null && this.m_scopeGraph.GetDrawingFactory() != null && this.m_scopeGraph.GetDrawingFactory().a();
  }

  #region Construction and destruction
  public ScopeControl(GraphView graph, DrawingFactory drawingFactory, MouseController mouseController, ContextMenuStrip contextMenuStrip)
  {
    // With UserPaint, AllPaintingInWmPaint and Opaque set, no background is erased, so every pixel
    // has to come from painting; double buffering is enabled on top of that.
    SetStyle(ControlStyles.UserPaint, true);
    SetStyle(ControlStyles.AllPaintingInWmPaint, true);
    SetStyle(ControlStyles.Opaque, true);
    SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
    ContextMenuStrip = contextMenuStrip;

    // The controller is built first because both the host and the rubber-band registration use it.
    m_scopeGraph = new GraphController(this, graph, drawingFactory, mouseController);
    m_scopeGui = new ScopeGraphHost(this, m_scopeGraph);

    m_graphicObjectSelectable = new PlotControl();

    m_scopeCanvas = new RubberBandPainter(m_graphicObjectSelectable);
    m_scopeGraph.AddGraphObject(m_scopeCanvas);
    m_scopeGraph.AttachTool(new ControlHostAdapter(this));

    // Layout stays suspended on the plot control while its bounds, handlers and renderer are
    // wired, and resumes only after Initialise.
    m_graphicObjectSelectable.SuspendLayout();
    m_graphicObjectSelectable.Location = new Point(0, 0);
    // The plot control takes the control's current size and is anchored on all sides, so it grows
    // and shrinks with the control.
    m_graphicObjectSelectable.Size = new Size(Size.Width, Size.Height);
    m_graphicObjectSelectable.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

    m_graphicObjectSelectable.AddChanged(new EventHandler(GraphicObjectsChanged));

    m_graphicObjectSelectable.Layout += new LayoutEventHandler(ScopeLayout);
    m_graphicObjectSelectable.MouseEnter += new EventHandler(ScopeMouseEnter);
    m_graphicObjectSelectable.MouseLeave += new EventHandler(ScopeMouseLeave);
    m_graphicObjectSelectable.Paint += new PaintEventHandler(ScopePaint);
    m_graphicObjectSelectable.MouseDown += new MouseEventHandler(ScopeMouseDown);
    m_graphicObjectSelectable.MouseMove += new MouseEventHandler(ScopeMouseMove);
    m_graphicObjectSelectable.MouseUp += new MouseEventHandler(ScopeMouseUp);
    Controls.Add(m_graphicObjectSelectable);

    m_graphicObjectSelectable.SendToBack();

    m_scopeGraph.GetDrawingFactory().a(m_graphicObjectSelectable, true);
    GetRenderer().a(m_graphicObjectSelectable);

    m_graphicObjectSelectable.Initialise(m_scopeGraph.GetDrawingFactory());

    m_graphicObjectSelectable.ResumeLayout();
  }
  private void ScopeMouseUp(object sender, MouseEventArgs e)
  {
    // A right release may show the views menu; any other release ends a drag.
    if (e.Button == MouseButtons.Right) m_scopeGraph.HandleRightClick(new MouseEventDetails(e)); else m_scopeGraph.HandleMouseUp(new MouseEventDetails(e));
    OnMouseUp(e);
    // Releases the capture taken in ScopeMouseDown, after the controller and the base handler have
    // seen the release.
    m_graphicObjectSelectable.Capture = false;
  }
  private void ScopeMouseMove(object sender, MouseEventArgs e)
  {
    m_scopeGraph.HandleMouseDown(new MouseEventDetails(e));
  }
  private void ScopeMouseDown(object sender, MouseEventArgs e)
  {
    m_scopeGraph.HandleMouseDown(new MouseEventDetails(e));
    // Capturing keeps move and release events coming to the plot control even when the pointer
    // leaves it mid-drag.
    m_graphicObjectSelectable.Capture = true;
  }
  private void ScopePaint(object sender, PaintEventArgs e)
  {
    // Only the rubber-band overlay is drawn here, and only while it is visible.
    m_scopeCanvas.Draw();
  }
  private void ScopeMouseLeave(object sender, EventArgs e)
  {
    m_scopeGraph.ExitMode();
  }
  private void ScopeMouseEnter(object sender, EventArgs e)
  {
    m_scopeGraph.EnterMode();
  }
  private void ScopeLayout(object sender, LayoutEventArgs e)
  {
    m_scopeGraph.ResizeGraph(m_graphicObjectSelectable.Size);
  }
  #endregion

  public IPointSelectable GraphicObjectSelectable
  {
    get { return m_graphicObjectSelectable; }
  }

  public GraphSurface GetRenderer()
  {
    return m_scopeGraph.GetDrawingFactory();
  }

  public void CopyBackBuffer()
  {
    m_graphicObjectSelectable.Refresh();
  }

  public void ShowPopupViewsMenu(Point point)
  {
    // An empty point falls back to (20, 20). The menu is then clamped to the screen that holds the
    // point: with the screen's right edge at 1920, a 200-wide menu at x 1800 moves to x 1720. The
    // bottom edge is handled the same way.
    if (point == Point.Empty)
      point = new Point(20, 20);

    Point screenPoint = PointToScreen(point);
    Screen sc = Screen.FromPoint(screenPoint);

    if (screenPoint.X + ContextMenuStrip.Width > sc.Bounds.Right)
    {
      Rectangle bounds = sc.Bounds;
      screenPoint.X = bounds.Right - ContextMenuStrip.Width;
    }
    if (screenPoint.Y + ContextMenuStrip.Height > sc.Bounds.Bottom)
      screenPoint.Y = sc.Bounds.Bottom - ContextMenuStrip.Height;

    point = PointToClient(screenPoint);
    ContextMenuStrip.Show(this, point);
  }

  public Cursor GetCursor()
  {
    return m_graphicObjectSelectable.Cursor;
  }

  /// <summary>
  /// Renders and copies under one hold of the draw lock: a resize on another thread in between
  /// would dispose the picture before it is copied.
  /// </summary>
  public void DrawBackBuffer()
  {
    lock (PlotControl.DrawLock)
    {
      if (m_scopeGraph.GetDrawingFactory() != null)
        m_scopeGraph.GetDrawingFactory().a(m_graphicObjectSelectable);

      m_graphicObjectSelectable.a(m_scopeGraph.GetDrawingFactory().d());
    }
  }

  protected override void OnControlAdded(ControlEventArgs e)
  {
    base.OnControlAdded(e);
    // Keeps the plot control last in z-order, so any child added later, or reordered by layout,
    // draws above it.
    m_graphicObjectSelectable.SendToBack();
  }

  protected override void OnLayout(LayoutEventArgs e)
  {
    base.OnLayout(e);
    m_graphicObjectSelectable.SendToBack();
  }

  public IGraphHost GetGraphHost()
  {
    return m_scopeGraph.GetDrawingFactory();
  }

  public ScopeGraphHost GetScopeContext()
  {
    return m_scopeGui;
  }

  public void SetFocus()
  {
    m_graphicObjectSelectable.Select();
  }

  public GraphDataSetTracker GetGraphicSelection()
  {
    // A new tracker is created on every call.
    GraphDataSetTracker ret = new GraphDataSetTracker(m_graphicObjectSelectable);
    return ret;
  }

  #region IDisposable Members
  void System.IDisposable.Dispose()
  {
    // Repeat calls return here, so teardown runs only once.
    if (m_disposed)
      return;

    // Handlers are removed with fresh delegates; this works because delegates compare equal by
    // target and method.
    m_graphicObjectSelectable.RemoveChanged(new EventHandler(GraphicObjectsChanged));

    m_graphicObjectSelectable.Layout -= new LayoutEventHandler(ScopeLayout);
    m_graphicObjectSelectable.MouseEnter -= new EventHandler(ScopeMouseEnter);
    m_graphicObjectSelectable.MouseLeave -= new EventHandler(ScopeMouseLeave);
    m_graphicObjectSelectable.Paint -= new PaintEventHandler(ScopePaint);
    m_graphicObjectSelectable.MouseDown -= new MouseEventHandler(ScopeMouseDown);
    m_graphicObjectSelectable.MouseMove -= new MouseEventHandler(ScopeMouseMove);
    m_graphicObjectSelectable.MouseUp -= new MouseEventHandler(ScopeMouseUp);

    ContextMenuStrip = null;

    m_graphicObjectSelectable.Clipper.AxisLayout = null;

    // This unqualified call binds to the inherited public Component.Dispose, not back to this
    // explicit implementation, so it disposes the control without recursing.
    Dispose();

    m_disposed = true;
  }
  #endregion

  private partial class RubberBandPainter : IXorDrawer
  {
    private readonly PlotControl m_drawingMarkerSurface;
    private bool m_isVisible;
    private Point m_location;
    private Size m_size;

    public RubberBandPainter(PlotControl gui)
    {
      m_drawingMarkerSurface = gui;
    }

    public void Draw()
    {
      if (m_isVisible)
      {
        DrawXorRectangle(m_location, m_size);
        m_isVisible = true;
      }
    }
  }
}
