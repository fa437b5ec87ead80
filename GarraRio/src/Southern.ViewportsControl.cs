using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Velbebex.GarraRio;

internal partial class ViewportPanel : UserControl, IViewportGrid
{
    private readonly ViewportManager cViewportManager;

    private bool cDisposed;
    private readonly List<IViewportContainer> cViewports;
    private readonly TabViewportHost[] cViewportHosts;
    private readonly Panel cPlaceholderPanel;

    private readonly IClientSized cClientSized;

    /// <summary>
    /// A tab change in a host selects that child and gives its viewport the context.
    /// </summary>
    private void pUserControlCtrl_SelectedViewportChildChanged(TabViewportHost sender, ScopeViewBase viewportChild)
    {
        cViewportManager.ShowViewportChild(viewportChild);
    }

    private void pViewport_OnViewportChildSelectedChanged(TabViewportHost sender)
    {
        cViewportManager.SelectViewport(sender);
    }

    #region Methods
    public void SetCursor(Cursor cursor)
    {
        this.Cursor = cursor;
    }

    public void SuspendHostLayout()
    {
        this.SuspendLayout();
    }

    public void ResumeHostLayout()
    {
        this.ResumeLayout();
    }

    public void PerformHostLayout()
    {
        this.PerformLayout();
    }
    #endregion

    #region Properties
    public List<IViewportContainer> GetViewportList() { return this.cViewports; }
    #endregion

    #region Methods

    public void HidePlaceholder()
    {
        this.cPlaceholderPanel.Hide();
    }

    #endregion

    #region Properties
    public ILayoutInfo GetLayoutInfo()
    {
        return this.cLayoutInfo;
    }

    public int GetDefaultSplitterCount() { return pGridSplitterDefaultWidth; }

    #endregion

    #region Constants

    private const int pGridSplitterLineWidth = 1;
    /// <summary>
    /// Splitters are three line widths thick; this value is also used as the gap in the
    /// minimum-size calculation.
    /// </summary>
    private const int pGridSplitterDefaultWidth = pGridSplitterLineWidth * 3;

    #endregion
    public void ViewportChild_VisibilityChanged(ScopeViewBase viewportChild)
    {
        this.cViewportManager.ShowViewportChild(viewportChild);
    }

    #region IViewportsContainer Members

    /// <summary>
    /// Gets the properties updater.
    /// </summary>
    public IPropertiesUpdater PropertiesUpdater
    {
        get { return this.cViewportManager.PropertiesUpdater; }
    }

    /// <summary>
    /// Gets the existing viewport names.
    /// </summary>
    public List<string> ExistingViewPortNames
    {
        get { return this.cViewportManager.ExistingViewPortNames; }
    }

    /// <summary>
    /// Updates the viewports using the specified channel.
    /// </summary>
    /// <param name="channelIndex">Index of the channel.</param>
    public void UpdateViewportsByChannel(int channelIndex)
    {
        this.cViewportManager.UpdateViewportsByChannel(channelIndex);
    }

    /// <summary>
    /// Resets the adornments.
    /// </summary>
    public void ResetAdornments()
    {
        this.cViewportManager.ResetAdornments();
    }

    /// <summary>
    /// Gets the valid viewport child.
    /// </summary>
    /// <returns></returns>
    public ScopeViewBase GetValidViewportChild()
    {
        return this.cViewportManager.GetValidViewportChild();
    }

    #region Public Layout Properties

    /// <summary>
    /// Gets or sets a value indicating whether the viewports are automatically laid out to accomodate adding/removing ViewportChildren.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if [automatic layout]; otherwise, <c>false</c>.
    /// </value>
    public bool IsAutomaticLayout
    {
        get { return this.cViewportManager.IsAutomaticLayout; }
        set { this.cViewportManager.IsAutomaticLayout = value; }
    }

    /// <summary>
    /// Sets the layout to the specified numbers of rows and columns.
    /// </summary>
    /// <param name="numRows">The number of rows.</param>
    /// <param name="numColumns">The number of columns.</param>
    /// <remarks>
    /// The viewports span the display evenly based on the specified number of rows and columns.
    /// </remarks>
    public void SetLayout(int numRows, int numColumns)
    {
        this.cViewportManager.SetLayout(numRows, numColumns);
    }

    /// <summary>
    /// Sets the specified grid layout.
    /// </summary>
    /// <param name="gridLayout">The grid layout.</param>
    public void SetLayout(GridLayout gridLayout)
    {
        this.cViewportManager.SetLayout(gridLayout);
    }

    /// <summary>
    /// Gets the number of rows for the layout.
    /// </summary>
    public int NumRows
    {
        get { return this.cViewportManager.NumRows; }
    }

    /// <summary>
    /// Gets the number of columns for the layout.
    /// </summary>
    public int NumColumns
    {
        get { return this.cViewportManager.NumColumns; }
    }

    /// <summary>
    /// Gets the grid layout.
    /// </summary>
    public GridLayout GridLayout
    {
        get { return this.cViewportManager.GridLayout; }
    }

    #endregion

    /// <summary>
    /// Adds a new ViewportChild with the specified viewType.
    /// </summary>
    /// <param name="viewType">Type of the view.</param>
    public void AddViewType(ViewType viewType)
    {
        this.cViewportManager.AddViewport(viewType, true);
    }

    /// <summary>
    /// Removes the specified viewport child.
    /// </summary>
    /// <param name="viewportChild">The viewport child.</param>
    public void RemoveViewportChild(ScopeViewBase viewportChild)
    {
        this.cViewportManager.RemoveViewportChild2(viewportChild);
    }

    /// <summary>
    /// Moves a viewport child to another viewport.
    /// </summary>
    /// <param name="viewportChild"></param>
    /// <param name="viewport"></param>
    public void MoveViewportChild(ScopeViewBase viewportChild, IViewportContainer viewport)
    {
        this.cViewportManager.MoveViewportChild(viewportChild, viewport);
    }

    /// <summary>
    /// Moves a viewport child to another viewport.
    /// </summary>
    /// <param name="viewportChild"></param>
    /// <param name="viewportIndex"></param>
    public void MoveViewportChild(ScopeViewBase viewportChild, int viewportIndex)
    {
        this.cViewportManager.MoveViewportChild(viewportChild, viewportIndex);
    }

    /// <summary>
    /// Moves viewport child to next viewport
    /// </summary>
    /// <param name="viewportChild">The Viewport Child.</param>
    public void MoveViewportChildNext(ScopeViewBase viewportChild)
    {
        this.cViewportManager.MoveViewportChildNext(viewportChild);
    }

    /// <summary>
    /// Moves viewport child to previous viewport
    /// </summary>
    /// <param name="viewportChild">The Viewport Child.</param>
    public void MoveViewportChildPrevious(ScopeViewBase viewportChild)
    {
        this.cViewportManager.MoveViewportChildPrevious(viewportChild);
    }

    /// <summary>
    /// Gets the viewport children of the current viewport container.
    /// </summary>
    public IEnumerable<ScopeViewBase> ViewportChildren
    {
        get { return this.cViewportManager.ViewportChildren; }
    }

    /// <summary>
    /// Resets the gridlines.
    /// </summary>
    public void ResetGridlines()
    {
        this.cViewportManager.ResetGridlines();
    }

    /// <summary>
    /// Indicates whether it is valid to reset the gridlines in the current state.
    /// </summary>
    public bool CanResetGridlines
    {
        get { return this.cViewportManager.CanResetGridlines; }
    }

    #region Arranging Viewports

    /// <summary>
    /// Arranges the viewports in an orderly fashion given the current number of ViewportChildren.
    /// </summary>
    public void ArrangeViewports()
    {
        this.cViewportManager.ArrangeViewports();
    }

    /// <summary>
    /// Indicates whether viewports can currently be automatically arranged.
    /// </summary>
    public bool CanArrangeViewports
    {
        get { return this.cViewportManager.CanArrangeViewports; }
    }

    /// <summary>
    /// Arranges the viewport children in an orderly fashion into viewports.
    /// </summary>
    public void ArrangeViewportChildren()
    {
        this.cViewportManager.ArrangeViewportChildren();
    }

    /// <summary>
    /// Indicates whether viewport children can currently be arranged in the viewports.
    /// </summary>
    public bool CanArrangeViewportChildren
    {
        get { return this.cViewportManager.CanArrangeViewportChildren; }
    }
    #endregion

    /// <summary>
    /// Gets the number of viewports.
    /// </summary>
    public int NumViewports
    {
        get { return this.cViewportManager.NumViewports; }
    }

    /// <summary>
    /// Gets the index of the selected viewport.
    /// </summary>
    public int SelectedViewportIndex
    {
        get { return this.cViewportManager.SelectedViewportIndex; }
    }

    /// <summary>
    /// Gets the selected viewport.
    /// </summary>
    public IViewportContainer SelectedViewport
    {
        get { return this.cViewportManager.SelectedViewport; }
    }

    /// <summary>
    /// Sets the selected child.
    /// </summary>
    /// <param name="child">The child.</param>
    public bool SetSelectedViewportChild(ScopeViewBase child)
    {
        return this.cViewportManager.SetSelectedViewportChild(child);
    }

    /// <summary>
    /// Adds the specified channel to display.
    /// </summary>
    /// <param name="channel">The channel.</param>
    public void AddChannelToViewportChild(int channel)
    {
        this.cViewportManager.AddChannelToViewportChild(channel);
    }

    /// <summary>
    /// Finds the viewport child.
    /// </summary>
    /// <param name="viewPortName">Name of the view port.</param>
    /// <returns>Returns null if not found</returns>
    public ScopeViewBase FindViewportChild(string viewPortName)
    {
        return this.cViewportManager.FindViewportChild(viewPortName);
    }

    #endregion

    #region Overrides
    /// <summary>
    /// This relies on the viewport list having at least as many entries as there are cell
    /// rectangles. pSetLayout keeps the two counts equal.
    /// </summary>
    protected override void OnLayout(LayoutEventArgs levent)
    {
        base.OnLayout(levent);

        // Cells are applied to viewports by index, both in row-major order.
        Rectangle[] rects = this.cViewportManager.GetCellBounds();

        for (int i = 0; i < rects.Length; i++)
        {
            TabViewportHost viewport = (TabViewportHost)this.cViewports[i];

            viewport.Top = rects[i].Top;
            viewport.Left = rects[i].Left;
            viewport.Size = new Size(rects[i].Width, rects[i].Height);
        }
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        // Mouse capture is released on leave, so a drag cannot continue outside the control.
        this.Capture = false;
        this.cViewportManager.ClearCursor();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);

        this.cViewportManager.BeginSplitterDrag(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        // The capture state is passed in before it is cleared, so the drag end can still see that
        // a drag was active.
        this.cViewportManager.EndSplitterDrag(e, this.Capture);

        if (this.Capture)
        {
            this.Capture = false;
        }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        this.cViewportManager.ContinueSplitterDrag(e, this.Capture);
    }

    protected override void OnResize(EventArgs e)
    {
        // Relayout is skipped while minimized, when the client area shrinks to nothing and would
        // squash the stored fractions.
        if (this.ParentForm == null || this.ParentForm.WindowState != FormWindowState.Minimized)
        {
            this.cViewportManager.RefreshLayout();            
        }
        base.OnResize(e);
    }

    protected override void Dispose(bool disposing)
    {
        if (!this.cDisposed)
        {
            if (disposing)
            {
                // The manager is disposed first, then any hosts not currently parented. Parented
                // hosts are disposed with Controls by the base class.
                this.cViewportManager.Dispose();
                this.pDisposeDetachedHosts();
            }
            this.cDisposed = true;
        }
        base.Dispose(disposing);
    }

    private void pDisposeDetachedHosts()
    {
        foreach (TabViewportHost button in this.cViewportHosts)
        {
            // Hosts removed from the grid are no longer in Controls, so they must be disposed here
            // or they would leak.
            if (!Controls.Contains(button))
            {
                button.Dispose();
            }
        }
    }
    #endregion
}
