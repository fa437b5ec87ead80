/*
 * Lays out three sibling controls in a GraphView2: a content control that fills the area, a
 * splitter, and a ContentPanel pane docked beneath it. Which of them are shown, and how they dock,
 * depends on the pane's window state and on whether the SectionController reports the section as
 * expanded. The pane's height comes from the controller's stored expanded height and ratio. Adding
 * items, graph data changes, pane resizes and splitter drags all refit that height and store it
 * back in the controller. SetController, SetContent and AttachTo must run before the layout
 * methods, which read controller and content without null checks.
 */
using System;
using System.Windows.Forms;
using Velbebex.GarraRio;

class UpperSection : UserControl
{
    public ContentPanel Pane => this.pane;

    public FormWindowState PaneWindowState => this.pane.GetWindowState();

    /// <summary>
    /// Throws if content is unset or not yet parented; AttachTo gives it the GraphView2 as its
    /// parent.
    /// </summary>
    public int ParentHeight => this.content.Parent.Height;

    public int PaneHeight
    {
        get { return this.pane.Height; }
        set { this.pane.Height = value; }
    }

    public int SplitterMinExtra => this.splitter.MinExtra;
    public int SplitterHeight => this.splitter.Height;

    /// <summary>
    /// Reads the pane's Visible property through ContentPanel.IsMinimizeButtonVisible.
    /// </summary>
    public bool IsPaneVisible => this.pane.IsMinimizeButtonVisible();
    public bool IsMinimized => this.pane.GetWindowState() == FormWindowState.Minimized;

    private SectionController controller;
    private Control content;
    private readonly Splitter splitter;
    private readonly ContentPanel pane;
    private bool stayMinimized;
    private bool maximized;
    private int restoreHeight;

    public UpperSection(MsoStore store)
    {
        this.pane = new ContentPanel(store);
        this.splitter = new Splitter();
        // OrderSiblingControls recognises this splitter by this name.
        this.splitter.Name = "MSOSplitter";
        this.splitter.Dock = DockStyle.Bottom;
        this.splitter.SplitterMoved += new SplitterEventHandler(this.OnSplitterMoved);
        this.pane.SizeChanged += new EventHandler(this.OnPaneSizeChanged);
    }

    public void SetContent(Control control, bool visible)
    {
        content = control;

        this.SuspendLayout();

        // Refits the height only once a controller is set and the content already has a parent,
        // since FitPaneHeight reads both.
        if (controller != null && content.Parent != null)
        {
            this.FitPaneHeight();
        }

        if (visible)
        {
            switch (pane.GetWindowState())
            {
                case FormWindowState.Normal:
                    content.Visible = true;
                    splitter.Visible = true;
                    // Requests the pane shown; the hidden branch below requests it hidden with
                    // false.
                    pane.SetRaiseOnPress(true);

                    content.Dock = DockStyle.Fill;
                    splitter.Dock = DockStyle.Bottom;
                    pane.Dock = DockStyle.Bottom;
                    // Example: the default HeightRatio of 0.5 in a section 600 pixels high gives a
                    // 300-pixel pane. The controller is read here without a null check.
                    pane.Height = (int)(controller.HeightRatio * this.Height);
                    break;

                case FormWindowState.Minimized:
                    content.Visible = true;
                    splitter.Visible = false;
                    pane.SetRaiseOnPress(true);

                    content.Dock = DockStyle.Fill;
                    splitter.Dock = DockStyle.Bottom;
                    pane.Dock = DockStyle.Bottom;
                    break;

                case FormWindowState.Maximized:
                    content.Visible = false;
                    splitter.Visible = false;
                    pane.SetRaiseOnPress(true);

                    // In the maximized state the pane fills the area, and the content is hidden
                    // and undocked.
                    content.Dock = DockStyle.None;
                    splitter.Dock = DockStyle.Bottom;
                    pane.Dock = DockStyle.Fill;
                    break;
            }
        }
        else
        {
            content.Visible = true;
            splitter.Visible = false;
            pane.SetRaiseOnPress(false);

            content.Dock = DockStyle.Fill;
            splitter.Dock = DockStyle.Bottom;
            pane.Dock = DockStyle.Bottom;
        }

        this.ResumeLayout();
    }
    public void AttachTo(GraphView2 tsp)
    {
        this.SuspendLayout();

        // Controls.Add moves a control to its new parent, so after the calls below all three
        // controls belong to tsp, not to this control.
        this.Controls.AddRange(new Control[] { content, splitter, pane });
        tsp.Controls.Add(content);
        tsp.Controls.Add(splitter);
        tsp.Controls.Add(pane);

        // Removing the handler before adding it stops repeated AttachTo calls on the same view
        // from subscribing twice.
        tsp.DataChanged -= new EventHandler(this.OnGraphDataChanged);
        tsp.DataChanged += new EventHandler(this.OnGraphDataChanged);

        this.ResumeLayout();
    }

    public void ApplyState(bool automatic, FormWindowState statusBarState, LayoutHost sender)
    {
        // Sibling order is fixed on every call, even when the section is not expanded.
        this.OrderSiblingControls();

        if (controller.IsExpanded)
        {
            this.SuspendLayout();

            // Only the splitter and pane change here; the content's visibility and docking are
            // left as they are.
            if (automatic)
            {
                switch (this.pane.GetWindowState())
                {
                    case FormWindowState.Normal:
                        splitter.Visible = true;
                        pane.SetRaiseOnPress(true);

                        splitter.Dock = DockStyle.Bottom;
                        pane.Dock = DockStyle.Bottom;
                        break;

                    case FormWindowState.Minimized:
                        splitter.Visible = false;
                        pane.SetRaiseOnPress(true);

                        splitter.Dock = DockStyle.Bottom;
                        pane.Dock = DockStyle.Bottom;
                        break;

                    case FormWindowState.Maximized:
                        splitter.Visible = false;
                        pane.SetRaiseOnPress(true);

                        splitter.Dock = DockStyle.Bottom;
                        pane.Dock = DockStyle.Fill;
                        break;
                }
            }

            this.ResumeLayout();
        }
    }

    public void SetCollapsed(bool automatic)
    {
        // SectionController passes its new expanded flag here, so true selects the layout for the
        // pane's window state and false hides the pane.
        this.ApplyLayout(automatic);
    }

    public void SetController(SectionController controller)
    {
        this.controller = controller;
    }

    public void AddItem(ItemPanel testSetupContentControl)
    {
        this.pane.AddItem(testSetupContentControl);

        // Only the first add while collapsed fits the height and expands. The height is stored
        // before IsExpanded changes, so the layout it triggers sizes the pane from the new ratio.
        if (!controller.IsExpanded)
        {
            this.FitPaneHeight();

            // A minimized pane is restored before the section expands.
            if (this.pane.GetWindowState() == FormWindowState.Minimized)
            {
                this.pane.Restore();
            }

            controller.IsExpanded = true;
        }
    }

    public void RemoveItem(ItemPanel testSetupContentControl)
    {
        this.pane.RemoveItem(testSetupContentControl);
        // Collapses the section after any removal, whether or not other items remain in the pane.
        controller.IsExpanded = false;
    }

    public void ShowItem(ItemPanel testSetupContentControl)
    {
        // ContentPanel.GetHeaderSize restores the pane before the height is refitted.
        this.pane.GetHeaderSize();
        this.FitPaneHeight();
    }

    public void HideItem(ItemPanel testSetupContentControl)
    {
        // ContentPanel.IsCloseButtonVisible minimizes the pane.
        this.pane.IsCloseButtonVisible();
    }

    public void ShowPane()
    {
        pane.Show();
    }

    public void HidePane()
    {
        pane.Hide();
    }

    public void Collapse()
    {
        // Recorded so that a later Restore re-applies this full-area layout, with the content
        // hidden and the pane filling.
        maximized = true;

        content.Visible = false;
        splitter.Visible = false;
        pane.SetRaiseOnPress(true);

        content.Dock = DockStyle.None;
        splitter.Dock = DockStyle.Bottom;
        pane.Dock = DockStyle.Fill;

        this.RaiseStateChanged(true, pane.GetWindowState());
    }

    public void Expand()
    {
        maximized = false;

        content.Visible = true;
        splitter.Visible = true;
        pane.SetRaiseOnPress(true);

        content.Dock = DockStyle.Fill;
        splitter.Dock = DockStyle.Bottom;
        pane.Dock = DockStyle.Bottom;
        // Sized from the ratio in the same way as SetContent.
        pane.Height = (int)(controller.HeightRatio * this.Height);

        this.RaiseStateChanged(true, pane.GetWindowState());
    }

    /// <summary>
    /// Stays minimized, re-enters the full-area layout, or re-applies restoreHeight. In the last
    /// case the height is stored first so RestorePane uses it, and then the pane itself is
    /// restored.
    /// </summary>
    public void Restore()
    {
        if (stayMinimized)
        {
            pane.IsCloseButtonVisible();
        }
        else if (maximized)
        {
            Collapse();
        }
        else
        {
            this.StoreHeight(restoreHeight);

            if (pane.GetWindowState() == FormWindowState.Normal)
            {
                this.RestorePane();
            }

            pane.GetHeaderSize();
        }
    }

    public void RefreshLayout()
    {
        FitPaneHeight();
    }

    public bool ContainsItem(ItemPanel testSetupContentControl)
    {
        return pane != null && pane.Contains(testSetupContentControl);
    }

    public void ApplyDisplaySettings(DisplaySettings toolbar)
    {
        pane.ApplyDisplaySettings(toolbar);
    }


    /// <summary>
    /// Each branch sets visibility and docking before raising the state change, so the callback
    /// runs against the new layout. With automatic false the pane is hidden whatever its window
    /// state.
    /// </summary>
    private void ApplyLayout(bool automatic)
    {
        this.SuspendLayout();

        if (!automatic)
        {
            content.Visible = true;
            splitter.Visible = false;
            pane.SetRaiseOnPress(false);

            content.Dock = DockStyle.Fill;
            splitter.Dock = DockStyle.Bottom;
            pane.Dock = DockStyle.Bottom;

            this.RaiseStateChanged(automatic, pane.GetWindowState());
        }
        else
        {
            switch (pane.GetWindowState())
            {
                case FormWindowState.Normal:
                    content.Visible = true;
                    splitter.Visible = true;
                    pane.SetRaiseOnPress(true);

                    content.Dock = DockStyle.Fill;
                    splitter.Dock = DockStyle.Bottom;
                    pane.Dock = DockStyle.Bottom;
                    // The height is recomputed from the ratio each time the normal layout is
                    // applied.
                    pane.Height = (int)(controller.HeightRatio * this.Height);

                    this.RaiseStateChanged(automatic, pane.GetWindowState());
                    break;

                case FormWindowState.Minimized:
                    content.Visible = true;
                    splitter.Visible = false;
                    pane.SetRaiseOnPress(true);

                    content.Dock = DockStyle.Fill;
                    splitter.Dock = DockStyle.Bottom;
                    pane.Dock = DockStyle.Bottom;

                    this.RaiseStateChanged(automatic, pane.GetWindowState());
                    break;

                case FormWindowState.Maximized:
                    content.Visible = false;
                    splitter.Visible = false;
                    pane.SetRaiseOnPress(true);

                    content.Dock = DockStyle.None;
                    splitter.Dock = DockStyle.Bottom;
                    pane.Dock = DockStyle.Fill;

                    this.RaiseStateChanged(automatic, pane.GetWindowState());
                    break;
            }
        }

        this.ResumeLayout();
    }

    /// <summary>
    /// Stores the smaller of the pane's wanted height and half the parent height, then applies it
    /// when the pane is in the normal state. All three branches run the same steps, so the result
    /// does not depend on the current expanded height.
    /// </summary>
    private void FitPaneHeight()
    {
        int os = pane.IsMaximizeButtonVisible();
        if (controller.ExpandedHeight < os)
        {
            int mss = this.ParentHeight / 2;
            // Example: a wanted height of 150 (the pane's fallback) in a 240-pixel parent gives
            // min(150, 120) = 120.
            int height = Math.Min(os, mss);
            this.StoreHeight(height);

            if (pane.GetWindowState() == FormWindowState.Normal)
            {
                this.RestorePane();
            }
        }
        else if (controller.ExpandedHeight > os)
        {
            int mss = this.ParentHeight / 2;
            int height = Math.Min(os, mss);
            this.StoreHeight(height);

            if (pane.GetWindowState() == FormWindowState.Normal)
            {
                this.RestorePane();
            }
        }
        else if (controller.ExpandedHeight == os)
        {
            int mss = this.ParentHeight / 2;
            int height = Math.Min(os, mss);
            this.StoreHeight(height);

            if (pane.GetWindowState() == FormWindowState.Normal)
            {
                this.RestorePane();
            }
        }
    }

    /// <summary>
    /// WinForms docks controls in reverse child-index order, so fixing these indices fixes how the
    /// docked siblings stack. Index 0 is not assigned here.
    /// </summary>
    private void OrderSiblingControls()
    {
        if (content != null && content.Parent != null && content.Parent is GraphView2)
        {
            if (content.Parent.Controls != null)
            {
                // SetChildIndex changes the collection, so a copy of it is enumerated here.
                foreach (Control control in new System.Collections.ArrayList(content.Parent.Controls))
                {
                    // Each check is independent, and a control moves only when its index differs
                    // from its target. Targets: ScrollBarScopeDecorator 1, MSOSplitter 2,
                    // ContentPanel 3, SerialSplitter 4, TabbedPageView 5, MeasurementSplitter 6,
                    // ScopePanel 7.
                    if (control is ScrollBarScopeDecorator)
                    {
                        if (content.Parent.Controls.IndexOf(control) != 1)
                        {
                            content.Parent.Controls.SetChildIndex(control, 1);
                        }
                    }
                    if (control is Splitter)
                    {
                        if (control.Name == "MSOSplitter")
                        {
                            if (content.Parent.Controls.IndexOf(control) != 2)
                            {
                                content.Parent.Controls.SetChildIndex(control, 2);
                            }
                        }
                    }
                    if (control is ContentPanel)
                    {
                        if (content.Parent.Controls.IndexOf(control) != 3)
                        {
                            content.Parent.Controls.SetChildIndex(control, 3);
                        }
                    }
                    if (control is Splitter)
                    {
                        if (control.Name == "SerialSplitter")
                        {
                            if (content.Parent.Controls.IndexOf(control) != 4)
                            {
                                content.Parent.Controls.SetChildIndex(control, 4);
                            }
                        }
                    }
                    if (control is TabbedPageView)
                    {
                        if (content.Parent.Controls.IndexOf(control) != 5)
                        {
                            content.Parent.Controls.SetChildIndex(control, 5);
                        }
                    }
                    if (control is Splitter)
                    {
                        if (control.Name == "MeasurementSplitter")
                        {
                            if (content.Parent.Controls.IndexOf(control) != 6)
                            {
                                content.Parent.Controls.SetChildIndex(control, 6);
                            }
                        }
                    }
                    if (control is ScopePanel)
                    {
                        if (content.Parent.Controls.IndexOf(control) != 7)
                        {
                            content.Parent.Controls.SetChildIndex(control, 7);
                        }
                    }
                }
            }
        }
    }

    private void OnGraphDataChanged(object sender, EventArgs e)
    {
        // Refits only while the pane is visible and the parent GraphView2 reports IsAnalogVisible.
        if (pane.Visible)
        {
            if (content != null)
            {
                if (content.Parent != null)
                {
                    if (content.Parent is GraphView2)
                    {
                        if (((GraphView2)(content.Parent)).IsAnalogVisible())
                        {
                            this.FitPaneHeight();
                        }
                    }
                }
            }
        }
    }

    private void OnPaneSizeChanged(object sender, EventArgs e)
    {
        // FitPaneHeight can change the pane's height, which would raise SizeChanged again. The
        // handler is detached while it runs so it does not re-enter; an exception from
        // FitPaneHeight leaves it detached.
        pane.SizeChanged -= new EventHandler(this.OnPaneSizeChanged);

        if (pane.Visible)
        {
            if (content != null)
            {
                if (content.Parent != null)
                {
                    if (content.Parent is GraphView2)
                    {
                        if (((GraphView2)(content.Parent)).IsAnalogVisible())
                        {
                            this.FitPaneHeight();
                        }
                    }
                }
            }
        }

        pane.SizeChanged += new EventHandler(this.OnPaneSizeChanged);
    }

    private void OnSplitterMoved(object sender, SplitterEventArgs e)
    {
        // Only a drag in the normal state is recorded. The pane's height becomes the stored
        // expanded height and updates the ratio.
        if (pane.GetWindowState() == FormWindowState.Normal)
        {
            this.StoreHeight(pane.Height);
        }
    }

    private void RestorePane()
    {
        controller.RestoreIfCollapsed();
    }

    private void RaiseStateChanged(bool automatic, FormWindowState windowState)
    {
        // Calls the controller's a callback, when it is set, with the automatic flag and the
        // pane's window state.
        if (((LayoutHost)controller).a != null)
        {
            ((LayoutHost)controller).a(automatic, windowState);
        }
    }

    private void ApplyCurrentLayout()
    {
        // Re-applies the layout for the controller's current expanded flag.
        this.ApplyLayout(controller.IsExpanded);
    }

    private void StoreHeight(int height)
    {
        // Also updates the controller's height ratio when the section has a non-zero height.
        controller.SetExpandedHeight(height);
    }
}
