/*
 * Wraps an UpperSection and forwards layout calls to it, while keeping the expanded flag and the
 * pane's expanded height. Changing IsExpanded relays out the section. Each stored height also
 * updates the ratio of that height to the section's height, and the section sizes its pane from
 * that ratio.
 */
using System;
using System.Windows.Forms;

class SectionController : LayoutHost, IDisposable
{
    readonly UpperSection section;

    bool expanded;
    public bool IsExpanded
    {
        get { return expanded; }
        set
        {
            if (this.expanded != value)
            {
                this.expanded = value;
                // Passes the new value on: true selects the layout for the pane's window state and
                // false hides the pane. Setting an unchanged value does nothing.
                this.section.SetCollapsed(expanded);
            }
        }
    }

    int expandedHeight;
    public int ExpandedHeight => expandedHeight;

    float heightRatio;
    /// <summary>
    /// Falls back to one half when no ratio has been computed or the stored height was 0.
    /// </summary>
    public float HeightRatio => heightRatio == 0 ? 1 / 2f : heightRatio;

    public Control View => section;
    public SectionController(MsoStore store)
    {
        this.section = new UpperSection(store);

        // Set through the field so the section is not laid out before SetController has run.
        expanded = false;
        this.SetExpandedHeight(0);

        section.SetController(this);
    }

    public void ShowContent(Control control, bool visible)
    {
        this.section.SetContent(control, visible);
    }
    public void AttachTo(GraphView2 tsp)
    {
        this.section.AttachTo(tsp);
    }

    public void ApplyState(bool automatic, FormWindowState statusBarState, LayoutHost sender)
    {
        this.section.ApplyState(automatic, statusBarState, sender);
    }

    public void SetExpandedHeight(int height)
    {
        expandedHeight = height;

        if (this.section.Height != 0)
        {
            // Example: a height of 120 in a 400-pixel section gives 0.3. With a zero section
            // height the previous ratio is kept.
            this.heightRatio = (float)expandedHeight / this.section.Height;
        }
    }

    public void RestoreIfCollapsed()
    {
        if (section.PaneWindowState == FormWindowState.Normal)
        {
            // Example: parent 500, expanded height 450, MinExtra 100. The remainder of 50 is below
            // 100, so with a 4-pixel splitter the pane gets 500 - 100 - 4 = 396.
            int mms = section.ParentHeight - expandedHeight;

            if (mms < section.SplitterMinExtra)
            {
                section.PaneHeight = section.ParentHeight - section.SplitterMinExtra - section.SplitterHeight;
            }
            else
            {
                section.PaneHeight = expandedHeight;
            }

            return;
        }
    }

    public void Dispose()
    {
        section.Dispose();
    }
}
