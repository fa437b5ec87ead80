/*
 * Lays out a content control, a bottom splitter and a TabbedPageView, driven by the pane's window
 * state. The section keeps no size of its own: the offset, offset ratio and lock flag all live in
 * the ViewportHost2 given to SetController. SetController must run before SetContent, ApplyState,
 * AddItem, RemoveItem or SetCollapsed, since they dereference it. AttachTo moves the splitter and
 * pane into a GraphView2, and SetContent records the content and docks all three. Adding the first
 * item grows the stored offset and locks the section; emptying the pane shrinks it and unlocks it,
 * and splitter drags write the pane height back as the offset.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velbebex.GarraRio;

/// <summary>
/// Bottom tab pane with splitter; mirrors UpperSection but takes its height offset and lock state
/// from a ViewportHost2 and does not own the content.
/// </summary>
class LowerSection : System.Windows.Forms.UserControl
{
    public TabbedPageView Pane => this.pane;

    public FormWindowState PaneWindowState => this.pane.GetWindowState();

    /// <summary>
    /// Reads the content's parent, so it throws before SetContent has stored a content that already
    /// has a parent; AddItem depends on it for its half-parent cap.
    /// </summary>
    public int ParentHeight => this.content.Parent.Height;

    public int PaneHeight
    {
        get { return this.pane.Height; }
        set { this.pane.Height = value; }
    }

    public int SplitterMinExtra => this.splitter.MinExtra;
    public int SplitterHeight => this.splitter.Height;

    public bool IsPaneVisible => this.pane.IsMinimizeButtonVisible();
    public bool IsMinimized => this.pane.GetWindowState() == FormWindowState.Minimized;

    /// <summary>
    /// Holds the offset, offset ratio and lock flag; it stays null until SetController is called.
    /// </summary>
    private ViewportHost2 controller;
    /// <summary>
    /// Set only by SetContent; AttachTo never adds it to this control or to the graph view.
    /// </summary>
    private Control content;
    private readonly Splitter splitter;
    private readonly TabbedPageView pane;

    /// <summary>
    /// The splitter name set here is what OrderSiblingControls matches to put it at child index 4,
    /// so renaming it drops it from that ordering.
    /// </summary>
    public LowerSection(ChannelStore store)
    {
        this.pane = new TabbedPageView(store);
        this.splitter = new Splitter();
        this.splitter.Name = "SerialSplitter";
        this.splitter.Dock = DockStyle.Bottom;
        this.splitter.SplitterMoved += new SplitterEventHandler(this.OnSplitterMoved);
    }

    /// <summary>
    /// With visible false the splitter is hidden and the pane is not raised on press, whatever the
    /// window state; with visible true the layout follows the pane's current window state.
    /// </summary>
    public void SetContent(Control control, bool visible)
    {
        this.content = control;

        this.SuspendLayout();

        if (visible)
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
                    // The ratio is scaled by this section's height and truncated by the int cast:
                    // 0.3 times 333 is 99.9, giving a 99-pixel pane.
                    pane.Height = (int)(controller.GetOffsetRatio() * this.Height);
                    break;

                // The pane stays bottom-docked at its current height; only the splitter is hidden,
                // so it cannot be dragged.
                case FormWindowState.Minimized:
                    content.Visible = true;
                    splitter.Visible = false;
                    pane.SetRaiseOnPress(true);

                    content.Dock = DockStyle.Fill;
                    splitter.Dock = DockStyle.Bottom;
                    pane.Dock = DockStyle.Bottom;
                    break;

                // The content is hidden and undocked so the Fill-docked pane takes the whole area;
                // the splitter keeps Bottom docking but is invisible.
                case FormWindowState.Maximized:
                    content.Visible = false;
                    splitter.Visible = false;
                    pane.SetRaiseOnPress(true);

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

        // Only the splitter and pane are attached; the content already belongs to the graph view.
        this.Controls.AddRange(new Control[] { splitter, pane });
        // Adding to the graph view takes each control out of this section's Controls, because a
        // control has only one parent.
        tsp.Controls.Add(splitter);
        tsp.Controls.Add(pane);

        this.ResumeLayout();
    }

    /// <summary>
    /// Sibling order is restored on every call, but visibility and docking change only when the
    /// section is locked and the call is automatic. Content visibility and pane height are left as
    /// they are here.
    /// </summary>
    public void ApplyState(bool automatic, FormWindowState statusBarState, LayoutHost sender)
    {
        this.OrderSiblingControls();

        // An unlocked section stops after reordering, so its splitter and pane keep whatever state
        // SetContent or ApplyLayout gave them.
        if (controller.IsLocked())
        {
            this.SuspendLayout();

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

    /// <summary>
    /// True selects the window-state layout in ApplyLayout; false selects the layout with the
    /// splitter hidden and the pane not raised.
    /// </summary>
    public void SetCollapsed(bool automatic)
    {
        this.ApplyLayout(automatic);
    }

    public void SetController(ViewportHost2 controller)
    {
        this.controller = controller;
    }

    public void AddItem(DataCache toolbar)
    {
        this.pane.a(toolbar);

        // The first item into an unlocked section grows the pane to at least its preferred height,
        // capped at half the parent, then locks the section.
        if (!controller.IsLocked())
        {
            // Example: a preferred height of 200, a stored offset of 80 and a 300-pixel parent
            // give a cap of 150, so the offset becomes 150. If the offset is already at least the
            // preferred height, it is left alone.
            int os = pane.IsMaximizeButtonVisible();
            if (controller.GetOffset() < os)
            {
                int mss = this.ParentHeight / 2;
                int height = Math.Min(os, mss);
                controller.SetOffset(height);

                if (pane.GetWindowState() == FormWindowState.Normal)
                {
                    // Only a Normal pane is repositioned at once; minimized or maximized panes
                    // change only the stored offset.
                    controller.AdjustPosition();
                }
            }

            if (pane.GetWindowState() == FormWindowState.Minimized)
            {
                // The restore and the lock below run even when the offset was not changed.
                this.pane.Restore();
            }

            controller.SetLocked(true);
        }
    }

    public void RemoveItem(DataCache toolbar)
    {
        this.pane.RemoveTab(toolbar);

        // Once the pane reports none left, the stored offset is clamped down to the preferred
        // height and the section unlocks.
        if (!this.pane.IsCloseButtonVisible())
        {
            int os = pane.IsMaximizeButtonVisible();
            // The offset only shrinks here; an offset already below the preferred height is kept.
            if (controller.GetOffset() > os)
            {
                // Unlike AddItem there is no half-parent cap: a preferred height of 120 and an
                // offset of 200 give an offset of 120.
                controller.SetOffset(os);

                if (pane.GetWindowState() == FormWindowState.Normal)
                {
                    controller.AdjustPosition();
                }
            }

            // Unlocking lets the next AddItem refit the offset and restore the pane.
            controller.SetLocked(false);
        }
    }

    public bool ContainsItem(DataCache toolbar)
    {
        return this.pane.ContainsTab(toolbar);
    }

    public bool IsItemActive(DataCache toolbar)
    {
        return this.pane.UpdateTabTitle(toolbar);
    }

    public void ApplyDisplaySettings(DisplaySettings toolbar)
    {
    }

    /// <summary>
    /// Uses the same branches as SetContent but raises the state change from each one. It does not
    /// take a visible flag, so only the automatic argument picks between the two layouts.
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

            // The state change is raised before ResumeLayout, so handlers see the new Visible and
            // Dock values before the layout has been performed.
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
                    // The same truncating ratio-times-height formula as SetContent; a ratio of 0.5
                    // in a 401-pixel section gives 200.
                    pane.Height = (int)(controller.GetOffsetRatio() * this.Height);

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
    /// Uses the same fixed index order as the upper section, so both sections agree on sibling
    /// stacking whichever runs last.
    /// </summary>
    private void OrderSiblingControls()
    {
        // A null content, a missing parent or a parent that is not a GraphView2 leaves the order
        // unchanged; index 0 is never assigned.
        if (this.content != null)
        {
            if (this.content.Parent != null)
            {
                if (this.content.Parent is GraphView2)
                {
                    if (this.content.Parent.Controls != null)
                    {
                        // A copy is enumerated because SetChildIndex reorders the live collection
                        // while the loop runs.
                        foreach (Control control in new System.Collections.ArrayList(this.content.Parent.Controls))
                        {
                            if (control is ScrollBarScopeDecorator)
                            {
                                if (this.content.Parent.Controls.IndexOf(control) != 1)
                                {
                                    this.content.Parent.Controls.SetChildIndex(control, 1);
                                }
                            }
                            // All three splitters share one type, so their slots at 2, 4 and 6
                            // depend only on their Name strings.
                            if (control is Splitter)
                            {
                                if (control.Name == "MSOSplitter")
                                {
                                    if (this.content.Parent.Controls.IndexOf(control) != 2)
                                    {
                                        this.content.Parent.Controls.SetChildIndex(control, 2);
                                    }
                                }
                            }
                            if (control is ContentPanel)
                            {
                                if (this.content.Parent.Controls.IndexOf(control) != 3)
                                {
                                    this.content.Parent.Controls.SetChildIndex(control, 3);
                                }
                            }
                            if (control is Splitter)
                            {
                                if (control.Name == "SerialSplitter")
                                {
                                    if (this.content.Parent.Controls.IndexOf(control) != 4)
                                    {
                                        this.content.Parent.Controls.SetChildIndex(control, 4);
                                    }
                                }
                            }
                            if (control is TabbedPageView)
                            {
                                if (this.content.Parent.Controls.IndexOf(control) != 5)
                                {
                                    this.content.Parent.Controls.SetChildIndex(control, 5);
                                }
                            }
                            if (control is Splitter)
                            {
                                if (control.Name == "MeasurementSplitter")
                                {
                                    if (this.content.Parent.Controls.IndexOf(control) != 6)
                                    {
                                        this.content.Parent.Controls.SetChildIndex(control, 6);
                                    }
                                }
                            }
                            if (control is ScopePanel)
                            {
                                if (this.content.Parent.Controls.IndexOf(control) != 7)
                                {
                                    this.content.Parent.Controls.SetChildIndex(control, 7);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The lock flag decides the layout: locked gives the window-state layout, unlocked the
    /// hidden-splitter one.
    /// </summary>
    private void ApplyCurrentLayout()
    {
        this.ApplyLayout(controller.IsLocked());
    }

    /// <summary>
    /// Only a drag in Normal state becomes the stored offset.
    /// </summary>
    private void OnSplitterMoved(object sender, SplitterEventArgs e)
    {
        if (pane.GetWindowState() == FormWindowState.Normal)
        {
            // Stores the pixel height as the offset, and SetContent and ApplyLayout read it back
            // as a ratio.
            controller.SetOffset(pane.Height);
        }
    }

    /// <summary>
    /// The handler is read through a LayoutHost cast of the controller and is called only when it
    /// is non-null, so with none set the state is not reported.
    /// </summary>
    private void RaiseStateChanged(bool automatic, FormWindowState windowState)
    {
        if (((LayoutHost)(controller)).a != null)
        {
            ((LayoutHost)(controller)).a(automatic, windowState);
        }
    }
}
