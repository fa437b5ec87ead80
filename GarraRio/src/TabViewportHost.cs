/*
 * Hosts scope views as pages of the tab control _panel or, when its single child is maximised,
 * directly in this control's own Controls with no tab. Adding a child wraps it in a new tab page
 * whose title follows the child's Text, and removing it drops the page and that subscription.
 * Mouse, key, paint and drag events from the panel and from this host are passed to a
 * ViewportController, which also holds the viewport-child list and the handlers behind the public
 * properties. Dispose unhooks the panel events and removes every child from the controller.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Velbebex.GarraRio.Properties;
using System.Collections.Generic;

internal partial class TabViewportHost : UserControl, IViewportContainer
{
    #region Members

    /// <summary>
    /// Receives the forwarded input, paint and drag events and owns the viewport-child list behind
    /// ViewportChildren; this host only relays to it.
    /// </summary>
    private readonly ViewportController _viewport;
    /// <summary>
    /// Children added through AddChild, in insertion order; kept apart from the controller's list,
    /// which AddViewportChild fills.
    /// </summary>
    private readonly List<ScopeViewBase> _viewportChildren;
    /// <summary>
    /// True while the single child sits directly in this control's Controls instead of a tab page;
    /// GetSelectedViewportChild and SetChildMaximized branch on it.
    /// </summary>
    private bool _viewportState = false;
    /// <summary>
    /// Outline drawn by PaintBorder; disposed together with this control.
    /// </summary>
    private readonly Pen _focusPen;

    #endregion // Members

    #region Event Subscription

    private void SubscribeToEvents()
    {
        _panel.QueryContinueDrag += new QueryContinueDragEventHandler(HandleQueryContinueDrag);
        _panel.MouseDown += new MouseEventHandler(HandleMouseDown);
        _panel.MouseMove += new MouseEventHandler(HandleMouseMove);
        _panel.MouseUp += new MouseEventHandler(HandleMouseUp);
        _panel.KeyUp += new KeyEventHandler(HandleKeyUp);
    }

    /// <summary>
    /// Removing with new delegate instances works because removal matches by target and method, so
    /// this list must stay in step with SubscribeToEvents.
    /// </summary>
    private void UnsubscribeFromEvents()
    {
        _panel.QueryContinueDrag -= new QueryContinueDragEventHandler(HandleQueryContinueDrag);
        _panel.MouseDown -= new MouseEventHandler(HandleMouseDown);
        _panel.MouseMove -= new MouseEventHandler(HandleMouseMove);
        _panel.MouseUp -= new MouseEventHandler(HandleMouseUp);
        _panel.KeyUp -= new KeyEventHandler(HandleKeyUp);
    }

    #endregion // Event Subscription

    #region Construction and destruction

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _focusPen.Dispose();

            UnsubscribeFromEvents();

            // Loops over a copy, so the loop is unaffected if a removal changes the list; this
            // unregisters from the controller and leaves the tab pages in place.
            foreach (ScopeViewBase viewportChild in _viewportChildren.ToArray())
            {
                RemoveViewportChild(viewportChild);
            }
        }

        base.Dispose(disposing);
    }

    #endregion // Construction and destruction

    #region Properties

    public bool IsChildMaximized()
    {
        return _viewportState;
    }

    /// <summary>
    /// Acts only with exactly one child; with none or several it returns without changing state.
    /// Maximising moves the child out of its tab page into this control undocked, where OnLayout
    /// sizes it; restoring puts it into a fresh tab page filled to size.
    /// </summary>
    public void SetChildMaximized(bool value)
    {
        if (_viewportChildren.Count != 1)
        {
            return;
        }

        if (_viewportState != value)
        {
            SuspendLayout();
            ScopeViewBase viewportChild = _viewportChildren[0];
            if ( value )
            {
                RemoveViewportChildFromTab( viewportChild );
                _viewportState = true;
                // Tab rearranging stays off for as long as the child is outside the tabs.
                SetTabArrangeEnabled( false );
                Controls.Add( viewportChild );
                // Dock None lets the explicit Location and Size set in OnLayout take effect.
                viewportChild.Dock = DockStyle.None;
                viewportChild.Show();
            }
            else
            {
                // The child must leave this control before AddViewportChildToTab re-parents it and
                // subscribes again to the TextChanged event that was dropped on maximising.
                Controls.Remove( viewportChild );
                SetTabArrangeEnabled( true );
                _viewportState = false;
                AddViewportChildToTab( viewportChild );
                viewportChild.Dock = DockStyle.Fill;
            }

            // Passing true runs the pending layout now, so OnLayout repositions the control at
            // once.
            ResumeLayout(true);
        }
    }

    #endregion // Properties

    #region Event Handlers

    /// <summary>
    /// The argument is cast directly to PaintEventArgs, so it must be the arguments of the paint in
    /// progress.
    /// </summary>
    public void PaintBackground(object sender)
    {
        PaintEventArgs paintEventArgs = (PaintEventArgs)sender;

        DigitalTriggerAdapter.DrawTransparencyBackground(paintEventArgs.Graphics, this.BackColor, this.Size);
    }

    public void PaintBorder(object sender)
    {
        PaintEventArgs paintEventArgs = (PaintEventArgs)sender;

        // Inset by one pixel and shortened by two so the outline stays inside the client area: a
        // 100x50 client gives a rectangle from (1,1) to (99,49).
        paintEventArgs.Graphics.DrawRectangle(_focusPen, new Rectangle(1, 1, ClientSize.Width - 2, ClientSize.Height - 2));

    }

    #endregion // Event Handlers

    #region Private Methods

    /// <summary>
    /// Adds the tab page first, then the list entry; it does not register the child with the
    /// controller, which AddViewportChild does.
    /// </summary>
    public void AddChild(ScopeViewBase viewportChild)
    {
        AddViewportChildToTab( viewportChild );
        _viewportChildren.Add( viewportChild );
    }

    private void AddViewportChildToTab( ScopeViewBase viewportChild )
    {
        // The title starts as the child's Text and is kept in step by the handler subscribed next.
        TabPage tabPage = new TabPage( viewportChild.Text );
        viewportChild.TextChanged += TabViewportChild_TextChanged;
        viewportChild.Dock = DockStyle.Fill;
        tabPage.Controls.Add( viewportChild );
        _panel.TabPages.Add( tabPage );
    }

    /// <summary>
    /// Finds the page whose first control is the sender and copies its new Text to the tab title.
    /// </summary>
    private void TabViewportChild_TextChanged( object sender, EventArgs e )
    {
        ScopeViewBase viewportChild = (ScopeViewBase)sender;
        TabPage tabPage = FindTabPage( viewportChild );
        tabPage.Text = viewportChild.Text;
    }

    public void RemoveChild(ScopeViewBase viewportChild)
    {
        RemoveViewportChildFromTab( viewportChild );
        _viewportChildren.Remove( viewportChild );
    }

    /// <summary>
    /// Does nothing when no page holds the child, as while it is maximised. Clearing the page's
    /// controls detaches the child so it can be re-parented elsewhere.
    /// </summary>
    private void RemoveViewportChildFromTab( ScopeViewBase viewportChild )
    {
        TabPage tabPage = FindTabPage( viewportChild );
        if ( tabPage != null )
        {
            _panel.TabPages.Remove( tabPage );
            tabPage.Controls.Clear();
            viewportChild.TextChanged -= TabViewportChild_TextChanged;
        }
    }

    public int ViewportChildCount
    {
        get
        {
            return _viewportChildren.Count;
        }
    }
    /// <summary>
    /// Returns the live list, not a copy, so callers see later additions and removals.
    /// </summary>
    public IEnumerable<ScopeViewBase> ListChildren()
    {
        return _viewportChildren;
    }

    /// <summary>
    /// With no tabs, as while maximised, yields the ScopeViewBase controls held directly by this
    /// control; otherwise yields the first control of each page in tab order. As an iterator it
    /// runs only when enumerated.
    /// </summary>
    public IEnumerable<ScopeViewBase> EnumerateChildren()
    {
        if ( _panel.TabCount < 1 )
        {
            foreach ( Control control in this.Controls )
            {
                ScopeViewBase viewportChild = control as ScopeViewBase;
                if ( viewportChild != null )
                {
                    yield return viewportChild;
                }
            }
        }
        else
        {
            foreach ( TabPage tp in _panel.TabPages )
            {
                yield return (ScopeViewBase)tp.Controls[0];
            }
        }
    }

    /// <summary>
    /// The location is in this control's client coordinates; nothing happens when no
    /// ContextMenuStrip is assigned.
    /// </summary>
    public void ShowContextMenu( Point location )
    {
        if ( this.ContextMenuStrip != null )
        {
            this.ContextMenuStrip.Show( this, location );
        }
    }

    public void ShowContextMenuAt(Point location)
    {
        if (this.ContextMenuStrip != null)
        {
            this.ContextMenuStrip.Show(this, location);
        }
    }

    /// <summary>
    /// Converts a screen point into the tab control's client coordinates, the space used by
    /// GetTabRectangles and GetChildAt.
    /// </summary>
    public Point ToClientPoint( Point point )
    {
        return _panel.PointToClient( point );
    }
    public int GetTabIndex(ScopeViewBase viewportChild)
    {
        return _panel.TabPages.IndexOf( FindTabPage( viewportChild ) );
    }

    /// <summary>
    /// Header rectangles in tab-control client coordinates, indexed like TabPages.
    /// </summary>
    public Rectangle[] GetTabRectangles()
    {
        Rectangle[ ] tabRects = new Rectangle[ _panel.TabCount ];
        for ( int i = 0; i < tabRects.Length; i++ )
        {
            tabRects[i] = _panel.GetTabRect( i );
        }

        return tabRects;
    }

    /// <summary>
    /// Cursor position relative to this host, not to the tab control.
    /// </summary>
    public Point GetMouseClientPosition()
    {
        return PointToClient( Control.MousePosition );
    }

    /// <summary>
    /// Reorders by moving titles and children between pages while every TabPage object keeps its
    /// place. Example with A B C D, from 0 to 2: the first pass gathers B C D, the second writes B
    /// and C to pages 0 and 1, A to page 2 and D to page 3, giving B C A D. Both indexes must be
    /// valid and each page must hold its child as control 0.
    /// </summary>
    public void MoveTab(int from, int to)
    {
        this.SuspendLayout();
        TabPage selectedTabPage = _panel.TabPages[from];
        string selectedTabText = selectedTabPage.Text;
        ScopeViewBase selectedViewport = (ScopeViewBase)selectedTabPage.Controls[0];

        // Holds every tab except the moved one, in current order, so the arrays are one shorter
        // than TabCount.
        string[] tabTexts = new string[_panel.TabCount - 1];
        ScopeViewBase[] viewportChildren = new ScopeViewBase[_panel.TabCount - 1];

        for (int i = 0; i < _panel.TabCount; i++)
        {
            if (i < from)
            {
                tabTexts[i] = _panel.TabPages[i].Text;
                viewportChildren[i] = (ScopeViewBase)_panel.TabPages[i].Controls[0];
                // Clearing detaches each child so the second pass can add it to a different page.
                _panel.TabPages[i].Controls.Clear();
            }
            else if (i > from)
            {
                tabTexts[i - 1] = _panel.TabPages[i].Text;
                viewportChildren[i - 1] = (ScopeViewBase)_panel.TabPages[i].Controls[0];
                _panel.TabPages[i].Controls.Clear();
            }
        }

        // Positions before to take the gathered items unchanged, positions after to take the item
        // one earlier, and to itself takes the moved tab.
        for (int i = 0; i < _panel.TabCount; i++)
        {
            if (i < to)
            {
                _panel.TabPages[i].Text = tabTexts[i];
                _panel.TabPages[i].Controls.Add((Control)viewportChildren[i]);
            }
            else if (i > to)
            {
                _panel.TabPages[i].Text = tabTexts[i - 1];
                _panel.TabPages[i].Controls.Add((Control)viewportChildren[i - 1]);
            }
            else
            {
                _panel.TabPages[i].Text = selectedTabText;
                _panel.TabPages[i].Controls.Add((Control)selectedViewport);
            }
        }

        // Leaves the moved tab selected at its new place.
        _panel.SelectedIndex = to;
        this.ResumeLayout();
    }

    /// <summary>
    /// The point must be in tab-control client coordinates; returns the child of the first tab
    /// whose header contains it, or null.
    /// </summary>
    public ScopeViewBase GetChildAt(Point point)
    {
        for ( int i = 0; i < _panel.TabCount; i++ )
        {
            if ( _panel.GetTabRect( i ).Contains( point ) )
            {
                return (ScopeViewBase)_panel.TabPages[i].Controls[0];
            }
        }

        return null;
    }

    /// <summary>
    /// DoDragDrop does not return until the drag ends; meanwhile HandleQueryContinueDrag can cancel
    /// it.
    /// </summary>
    public void StartDrag(object data, DragDropEffects allowedEffects)
    {
        _panel.DoDragDrop(data, allowedEffects);
    }

    /// <summary>
    /// Checks every tab; when the child is on none, the selection stays as it was.
    /// </summary>
    public void SelectChild( ScopeViewBase viewportChild )
    {
        for ( int i = 0; i < _panel.TabCount; i++ )
        {
            if ( _panel.TabPages[i].Controls[0] == viewportChild )
            {
                _panel.SelectedIndex = i;
            }
        }
    }

    /// <summary>
    /// While maximised the child is taken from this control's own controls; otherwise the selected
    /// tab's child is read.
    /// </summary>
    public ScopeViewBase GetSelectedViewportChild()
    {
        if ( _viewportState )
        {
            return GetViewportChildFromControls();
        }

        // Wrapped in a delegate so it can be handed to UiInvoker.
        ChildProvider childProvider = new ChildProvider( GetViewportChildFromVisibleArea );

        // The tab control is read on its own UI thread; calls from other threads are marshalled
        // there (none once the window has closed).
        if ( _panel.InvokeRequired )
        {
            return (ScopeViewBase)UiInvoker.InvokeOnUiThread( childProvider, null );
        }

        return GetViewportChildFromVisibleArea();
    }

    /// <summary>
    /// Null when no tab is selected or the selected page is empty.
    /// </summary>
    private ScopeViewBase GetViewportChildFromVisibleArea()
    {
        if ( _panel.SelectedTab != null && _panel.SelectedTab.Controls.Count > 0 )
        {
            return (ScopeViewBase)_panel.SelectedTab.Controls[0];
        }
        return null;
    }

    /// <summary>
    /// First ScopeViewBase among the direct children, or null when there is none.
    /// </summary>
    private ScopeViewBase GetViewportChildFromControls()
    {
        ScopeViewBase viewportChild = null;
        foreach ( Control control in Controls )
        {
            viewportChild = control as ScopeViewBase;
            if ( viewportChild != null )
            {
                break;
            }
        }

        return viewportChild;
    }
    #endregion // Private Methods

    #region Trigger Viewport

    /// <summary>
    /// Write-only; the value is kept by the controller.
    /// </summary>
    public bool IsOnlyViewport
    {
        set
        {
            _viewport.IsOnlyViewport = value;
        }
    }

    /// <summary>
    /// Registers only with the controller; AddChild adds the tab page. The Enter subscription lets
    /// focus on the child be reported.
    /// </summary>
    public void AddViewportChild( ScopeViewBase viewportChild )
    {
        viewportChild.Enter += HandleViewportChildEnter;
        _viewport.AddViewportChild( viewportChild );
    }

    /// <summary>
    /// Raises the controller's child-moved notification only for children also added through
    /// AddChild; any other sender is ignored.
    /// </summary>
    private void HandleViewportChildEnter( object sender, EventArgs e )
    {
        Control control = (Control)sender;
        foreach ( ScopeViewBase viewportChild in _viewportChildren )
        {
            if ( viewportChild == control )
            {
                _viewport.RaiseChildMoved( this, viewportChild );
                break;
            }
        }
    }

    /// <summary>
    /// Unhooks Enter and unregisters from the controller; the tab page and the AddChild list are
    /// left unchanged.
    /// </summary>
    public void RemoveViewportChild( ScopeViewBase viewportChild )
    {
        viewportChild.Enter -= HandleViewportChildEnter;
        _viewport.RemoveViewportChild( viewportChild );
    }

    public bool ContainsViewportChild(ScopeViewBase viewportChild)
    {
        return _viewport.ContainsViewportChild(viewportChild);
    }

    public IEnumerable<ScopeViewBase> ViewportChildren
    {
        get { return _viewport.ViewportChildren; }
    }

    public IEnumerable<ScopeViewBase> ViewportChildrenOrdered
    {
        get { return _viewport.ViewportChildrenOrdered; }
    }

    public void SelectViewportChild(ScopeViewBase viewportChild)
    {
        _viewport.SelectViewportChild(viewportChild);
    }
    #endregion // Trigger Viewport

    #region Tab Viewport

    /// <summary>
    /// An empty point falls back to the centre of the selected tab header, or to (20,20) when the
    /// tab control is hidden, before conversion to screen coordinates; a header at (0,0) sized
    /// 80x20 gives (40,10). Point.IsEmpty is true for (0,0), so a click there takes the same
    /// fallback.
    /// </summary>
    private Point GetPointForMenu(Point clickedPoint)
    {
        if (clickedPoint.IsEmpty)
        {
            if (_panel.Visible)
            {
                Rectangle tabRectangle = _panel.GetTabRect(_panel.SelectedIndex);
                clickedPoint = new Point(tabRectangle.X + tabRectangle.Width / 2, tabRectangle.Y + tabRectangle.Height / 2);
            }
            else
            {
                clickedPoint = new Point(20, 20);
            }
        }
        return PointToScreen(clickedPoint);
    }

    /// <summary>
    /// Matches by reference against each page's first control, skipping empty pages; null when no
    /// page holds the child.
    /// </summary>
    private TabPage FindTabPage( ScopeViewBase viewport )
    {
        TabPage tabPage = null;
        foreach ( TabPage tp in _panel.TabPages )
        {
            if ( tp.Controls.Count > 0 && viewport == tp.Controls[0] )
            {
                tabPage = tp;
                break;
            }
        }
        return tabPage;
    }

    /// <summary>
    /// Places one control with a 2-pixel margin on every side: the first ScopeViewBase held
    /// directly, as while maximised, otherwise the first control. A 300x200 client gives location
    /// (2,2) and size 296x196, leaving room for the PaintBorder outline.
    /// </summary>
    protected override void OnLayout(LayoutEventArgs levent)
    {
        base.OnLayout(levent);

        Control control = null;

        foreach (Control ctrl in Controls)
        {
            ScopeViewBase viewport = ctrl as ScopeViewBase;

            if (viewport != null)
            {
                control = ctrl;
                break;
            }
        }


        if ( control == null && Controls.Count > 0 )
        {
            control = Controls[0];
        }

        if ( control != null )
        {
            control.Location = new Point(2, 2);
            control.Size = new Size(ClientSize.Width - 4, ClientSize.Height - 4);
        }
    }

    /// <summary>
    /// The paint arguments go to the controller in place of base.OnPaint.
    /// </summary>
    protected override void OnPaint( PaintEventArgs e )
    {
        _viewport.AddChild( e );
    }

    /// <summary>
    /// Every mouse move over the tab control goes to the controller's StartDrag.
    /// </summary>
    void HandleMouseMove(object sender, MouseEventArgs e)
    {
        _viewport.StartDrag(e);
    }

    void HandleMouseUp( object sender, MouseEventArgs e )
    {
        _viewport.HandleMouseUp(e);
    }

    void HandleKeyUp(object sender, KeyEventArgs e)
    {
        _viewport.HandleKeyDown(e);
    }

    /// <summary>
    /// Cancels the drag once the cursor leaves the grandparent's client area or the
    /// great-grandparent's, both tested in screen coordinates with inclusive edges. With the
    /// grandparent's client origin at screen (100,50) and size 400x300, the cursor must stay within
    /// x 100 to 500 and y 50 to 350. This control needs three levels of parents.
    /// </summary>
    void HandleQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
    {
        Control container = this.Parent.Parent;
        Control outerContainer = this.Parent.Parent.Parent;
        Point origin = container.PointToScreen( new Point( container.ClientRectangle.Left, container.ClientRectangle.Top ) );
        if (
                !(
                    Control.MousePosition.X >= origin.X &&
                    Control.MousePosition.X <= origin.X + container.ClientSize.Width &&
                    Control.MousePosition.Y >= origin.Y &&
                    Control.MousePosition.Y <= origin.Y + container.ClientSize.Height
                )
            )
        {
            e.Action = DragAction.Cancel;
            return;
        }

        // Reached only while the cursor is inside the grandparent.
        origin = outerContainer.PointToScreen( new Point( outerContainer.ClientRectangle.Left, outerContainer.ClientRectangle.Top ) );
        if (
                !(
                    Control.MousePosition.X >= origin.X &&
                    Control.MousePosition.X <= origin.X + outerContainer.ClientSize.Width &&
                    Control.MousePosition.Y >= origin.Y &&
                    Control.MousePosition.Y <= origin.Y + outerContainer.ClientSize.Height
                )
            )
        {
            e.Action = DragAction.Cancel;
        }
    }

    /// <summary>
    /// The controller runs before the base method, so DragEnter subscribers see any Effect it set.
    /// </summary>
    protected override void OnDragEnter(DragEventArgs e)
    {
        _viewport.HandleDragEnter(e);
        base.OnDragEnter(e);
    }

    protected override void OnDragOver(DragEventArgs e)
    {
        _viewport.HandleDragOver(e);
        base.OnDragOver(e);
    }

    protected override void OnDragDrop( DragEventArgs e )
    {
        _viewport.HandleDragDrop( e );
        base.OnDragDrop( e );
    }
    #region Scaffolding

    /// <summary>
    /// The base handler runs first, then the controller is given the event for the context menu.
    /// </summary>
    protected override void OnMouseDown( MouseEventArgs e )
    {
        base.OnMouseDown( e );
        _viewport.ShowContextMenu(e);
    }

    protected override void OnEnter( EventArgs e )
    {
        base.OnEnter( e );
        _viewport.RaiseEntered();
    }

    public void SetContext()
    {
        _viewport.SetContext();
    }

    public void UnsetContext()
    {
        _viewport.UnsetContext();
    }

    /// <summary>
    /// Handlers are stored by the controller, not by this control.
    /// </summary>
    public void AddViewportHandler(ValueChangedHandler<TabViewportHost> handler)
    {
        _viewport.AddViewportHandler(handler);
    }

    public void RemoveViewportHandler(ValueChangedHandler<TabViewportHost> handler)
    {
        _viewport.RemoveViewportHandler(handler);
    }

    public void AddChildHandler(TypedEventHandler<TabViewportHost, ScopeViewBase> handler)
    {
        _viewport.AddChildHandler(handler);
    }

    public void RemoveChildHandler(TypedEventHandler<TabViewportHost, ScopeViewBase> handler)
    {
        _viewport.RemoveChildHandler(handler);
    }
    #endregion // Scaffolding

    #endregion // Tab Viewport

    /// <summary>
    /// Signature of GetViewportChildFromVisibleArea for passing to UiInvoker.
    /// </summary>
    private delegate ScopeViewBase ChildProvider();
}
