/*
 * Rebuilds a ToolbarSet for a document window. It chooses the capture window that fits the
 * selected view, clears the toolbar and passes in the document's colours. It then registers tool
 * types, some with an argument such as the circular buffer, the document, a graph or its renderer.
 * Each rebuild ends with b(), after c() and the registrations. ResetToolbar follows the same
 * c-then-b pattern with no capture window and no registrations, after calling d().
 */
using System;
using System.Windows.Forms;
using Velbebex.GarraRio;

internal class ViewportToolbarUpdater
{
    #region Creation and Initialization Code

    private readonly ToolbarSet toolbarSet;

    public ViewportToolbarUpdater(ToolbarSet toolbarSet)
    {
        this.toolbarSet = toolbarSet;
    }
    #endregion

    #region Public Procedures and Functions

    public void ApplyViewportState(IDocumentWindow document)
    {
        CaptureWindow2 captureWindow = null;
        // Unlike RegisterViewTools, this line does not check ViewportGrid or SelectedViewport for
        // null.
        ScopeViewBase selectedView = document.ViewportGrid.SelectedViewport.GetSelectedViewportChild();
        // When DeviceModelAdapters is null, the capture window stays null whatever the view type.
        if (document.DeviceModelAdapters != null)
        {
            if (selectedView == null)
            {
                captureWindow = document.DeviceModelAdapters;
            }
            else
            {
                // Scope, spectrum, persistence and XY views all use the document's adapter.
                // Example: a selected XY view gives DeviceModelAdapters.
                switch (selectedView.ViewType)
                {
                    case ViewType.ScopeView:
                    case ViewType.SpectrumView:
                    case ViewType.PersistanceView:
                    case ViewType.XY:
                        captureWindow = document.DeviceModelAdapters;
                        break;

                    case ViewType.WebBrowser:
                        // A web browser view returns before anything changes, so the toolbar keeps
                        // its previous state.
                        return;
                    default:
                        // Any other view type throws, which stops the rebuild before the toolbar
                        // is cleared.
                        throw new NotImplementedException("The view type does not have an associated adapter");
                }
            }
        }
        // The capture window is set first, then the toolbar is cleared, filled and finished with
        // b().
        SetCaptureWindow(captureWindow);
        ClearToolbar();
        toolbarSet.a(document.ColoursConfig);
        RegisterTools(document);
        toolbarSet.b();
    }

    public void ResetToolbar()
    {
        DisableToolbar();
        ClearToolbar();
        // The cast selects the CaptureWindow2 overload, so a null capture window is passed.
        toolbarSet.a((CaptureWindow2)null);
        toolbarSet.b();
    }
    #endregion

    #region Private Procedures and Functions

    private void RegisterTools(IDocumentWindow document)
    {
        toolbarSet.a(typeof(CaptureWindowController));
        toolbarSet.a(typeof(TriggerControl));
        toolbarSet.a(typeof(TriggerService));
        toolbarSet.a(typeof(BufferNavigatorPresenter), document.CircularBuffer);
        toolbarSet.a(typeof(ScopeContextProvider), document);
        RegisterViewTools(document);
    }

    private void RegisterViewTools(IDocumentWindow document)
    {
        IViewportGrid grid = document.ViewportGrid;
        // Each link is checked, so a missing grid, viewport or child falls back to the default
        // tools.
        if (grid != null && grid.SelectedViewport != null && grid.SelectedViewport.GetSelectedViewportChild() != null)
        {
            // A selected child that is not a GraphView2 falls through to the default view tools.
            GraphView2 graph = grid.SelectedViewport.GetSelectedViewportChild() as GraphView2;
            if (graph != null)
            {
                RegisterGraphTools(graph);
                return;
            }
        }
        RegisterDefaultViewTools();
    }

    private void RegisterGraphTools(GraphView2 graph)
    {
        toolbarSet.a(typeof(MeasurementsMenuPresenter), graph);
        toolbarSet.a(typeof(ViewportNotifier));
        // Graph views register the zoom controller with their renderer, while the default tools
        // pass true instead.
        toolbarSet.a(typeof(IZoomController), graph.GetRenderer());
    }

    private void ClearToolbar()
    {
        toolbarSet.c();
    }

    private void DisableToolbar()
    {
        toolbarSet.d();
    }

    private void SetCaptureWindow(CaptureWindow2 captureWindow)
    {
        // A capture window whose a() is not connected is replaced by null, so the toolbar only
        // ever receives a connected window or none.
        if (captureWindow != null && !captureWindow.a().IsConnected)
        {
            captureWindow = null;
        }
        toolbarSet.a(captureWindow);
    }

    private void RegisterDefaultViewTools()
    {
        toolbarSet.a(typeof(ViewportNotifier));
        toolbarSet.a(typeof(IZoomController), true);
    }

    #endregion
}
