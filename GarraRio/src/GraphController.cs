/*
 * Connects a graph view, its window and a mouse controller. Mouse events go to the mouse
 * controller first. Redraws are gated and run RefreshGraph before the window's back-buffer draw.
 * Attaching publishes this controller's surface, selection and the controller itself into the
 * shared ChartContext. DetachInteraction and Dispose clear those shared entries only where they
 * still point at this controller, so a controller attached later keeps its own. EnterMode attaches
 * before activating the mouse controller, and ExitMode deactivates it before detaching.
 */
using System;
using System.Runtime.CompilerServices;

internal partial class GraphController : IDisposable{
    private readonly GraphView graphView;
    private readonly DrawingFactory drawingFactory;
    private readonly IGraphWindow gui;
    private bool disposed;
    private readonly MouseController mouseController;
    private bool attached;
    private readonly ResultSelection selection;
    private bool invokeEnabled;
    /// <summary>
    /// Multicast delegate of extra mouse-up listeners. They are added and removed under the
    /// instance lock and called after the mouse controller has handled the event.
    /// </summary>
    private InputHandler inputHandlers;
    /// <summary>
    /// Set while InvokeRedraw runs, so a nested call made during the refresh or redraw returns at
    /// once instead of recursing.
    /// </summary>
    private volatile bool invoking;
    private readonly Action redrawInvoker;

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddInputHandler(InputHandler handler){
        inputHandlers += handler;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveInputHandler(InputHandler handler) {
        inputHandlers -= handler;
    }

    public GraphController (IGraphWindow gui, GraphView graphInner, DrawingFactory drawingFactory, MouseController mouseController) {
        this.gui = gui;
        graphView = graphInner;
        this.drawingFactory = drawingFactory;
        graphInner.SetCursorProvider(this);
        this.mouseController = mouseController;
        redrawInvoker = RedrawBackBuffer;
        selection = new ResultSelection();
        // The graph view becomes the secondary item; AttachTool later supplies the primary one.
        selection.SetSecondaryItem(graphView);
        graphView.AddCursorKeyHandler(new GraphView.CursorKeyHandler(OnCursorKey));
    }

    public GraphView GraphView {
        get{
            return graphView;
        }
    }

    public void AttachTool(IScreenBounds graphTool){
        selection.SetPrimaryItem(graphTool);
    }

    internal void RedrawBackBuffer(){
        gui.DrawBackBuffer();
    }

    public void FocusGui(){
        gui.SetFocus();
    }

    public void CommitBackBuffer(){
        gui.CopyBackBuffer();
        graphView.SetInteractive(false);
    }

    public void CopyBackBuffer() {
        gui.CopyBackBuffer();
    }

    public void ResizeGraph(System.Drawing.Size sz){
        // Sizes with a zero or negative width or height are ignored, so the view is never given an
        // empty graph area.
        if (sz.Width < 1 || sz.Height < 1){
            return;
        }

        // A redraw follows only when SetGraphSize returns true.
        if (graphView.SetGraphSize(sz)){
            InvokeRedraw();
        }
    }

    public void EnterMode(){
        AttachInteraction();
        mouseController.Activate();
    }

    public void ExitMode() {
        mouseController.Deactivate();
        DetachInteraction();
    }

    public void HandleMouseDown(MouseEventDetails input){
        // Mouse input can arrive before EnterMode. Attaching first makes the shared context point
        // at this controller before the mouse controller acts.
        EnsureAttached();
        mouseController.HandleMouseDown(input);
    }

    public void HandleMouseUp(MouseEventDetails input){
        EnsureAttached();
        mouseController.HandleMouseUp(input);

        if (inputHandlers != null){
            inputHandlers(input);
        }
    }

    public void HandleRightClick(MouseEventDetails input){
        EnsureAttached();

        // The popup views menu appears only when the mouse controller's HandleRightClick returns
        // true.
        if (mouseController.HandleRightClick(input)){
            gui.ShowPopupViewsMenu(input.Location);
        }
    }

    public void AddGraphObject(IXorDrawer drawer){
        graphView.SetTransformOptions(drawer);
    }

    public GraphSurface Surface {
        get{
            return graphView.Surface;
        }
    }

    public void Dispose(){
        // After the first call completes, later calls do nothing.
        if (disposed){
            return;
        }
        gui.Dispose();
        graphView.Dispose();
        // Clears the shared selection and surface only when they still belong to this controller.
        if (ReferenceEquals(ChartContext.Instance.Selection, selection)){
            ChartContext.Instance.Selection = null;
        }
        if (ReferenceEquals(ChartContext.Instance.Surface, Surface)){
            ChartContext.Instance.Surface = null;
        }
        mouseController.Dispose();
        disposed = true;
    }

    public void InvokeRedraw(){
        if (invoking){
            return;
        }
        invoking = true;

        // invokeEnabled starts false, so nothing is redrawn until SetInvokeEnabled(true) is
        // called.
        if (invokeEnabled && redrawInvoker != null){
            // Laid out again as a capture's update does, so that a stopped view's time axis and
            // traces follow its zoom, pan and size too.
            RefreshGraph();
            redrawInvoker();
        }
        invoking = false;
    }

    public void UpdateGraph()
    {
        graphView.ResetZoom();
    }

    public bool IsViewModified{
        get{
            return graphView.IsDirty();
        }
    }

    public void ResetGraph()
    {
        graphView.ResetView();
    }

    private void OnCursorKey(object cursor)
    {
        gui.SetCursor(cursor);
    }

    public System.Windows.Forms.Cursor GetCursor() {
        return gui.GetCursor();
    }

    private void EnsureAttached(){
        if (!attached){
            AttachInteraction();
        }
    }

    /// <summary>
    /// The last attach wins: each call overwrites all three ChartContext entries. The attached flag
    /// lets EnsureAttached skip this work when nothing has detached since.
    /// </summary>
    private void AttachInteraction(){
        mouseController.SetSelectable(gui.GraphicObjectSelectable);
        ChartContext.Instance.Surface = Surface;
        ChartContext.Instance.Selection = selection;
        ChartContext.Instance.Model = this;
        attached = true;
    }

    private void DetachInteraction(){
        // Each entry is cleared only if it still refers to this controller, so detaching an older
        // controller leaves a newer controller's entries in place.
        if (ReferenceEquals(ChartContext.Instance.Selection, selection)){
            ChartContext.Instance.Selection = null;
        }

        if (ReferenceEquals(ChartContext.Instance.Surface, Surface)){
            ChartContext.Instance.Surface = null;
        }

        if (ReferenceEquals(ChartContext.Instance.Model, this)){
            ChartContext.Instance.Model = null;
        }
        mouseController.SetSelectable(null);
        attached = false;
    }

    public IGraphHost Host{
        get{
            return graphView.Host;
        }
    }

    public void ResetViewIfNeeded(){
        // The resize runs only when the view reports one pending, so repeated calls cost little.
        if (graphView.IsResizePending()){
            graphView.ResizeGraph();
        }
    }

    public GraphStyle Style{
        get{
            return graphView.GetStyle();
        }
    }

    public DrawingFactory GetDrawingFactory() {
        return drawingFactory;
    }

    public void SetInvokeEnabled(bool enabled){
        invokeEnabled = enabled;
    }

    internal AxisDataRegistry BuildPlot(ChannelManager channels) {
        return graphView.CreateSeriesPainter(channels);
    }

    internal void RefreshGraph() {
        // A capture's update and a redraw (without a UI thread, on two threads) lay out one at a time.
        lock (graphView) {
            graphView.MarkDirty();
            graphView.ApplyState();
        }
    }

    /// <summary>
    /// Signature of the extra mouse-up listeners registered through AddInputHandler.
    /// </summary>
    internal delegate void InputHandler(MouseEventDetails input);
}
