/*
 * A fixed-size floating panel that holds ItemPanel controls in an inner white panel and starts
 * hidden. Items fill that inner area. The inner area is sized to the panel minus a 3-pixel margin
 * on each side and the header, and it is hidden while the panel is minimized. Several members hide
 * base members with new and forward to other operations, so calls made through a ContentPanel
 * reference reach these versions rather than the base ones.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Velbebex.GarraRio.Properties;

class ContentPanel : FloatingPanel
{
    System.Windows.Forms.Panel contentArea;
    /// <summary>
    /// Example: a 300 by 200 panel with a 20-pixel header gives 294 by 174. base.GetHeaderSize is
    /// called because this class hides GetHeaderSize with a method that restores the panel.
    /// </summary>
    private Size InnerSize => new Size(Width - 3 - 3, Height - base.GetHeaderSize().Height - 3 - 3);

    string headerText;

    private MsoStore store;

    protected override bool CanResizeHorizontal => false;
    protected override bool CanResizeVertical => false;
    protected override string HeaderText => headerText;

    public new bool IsMinimizeButtonVisible() => this.Visible;
    /// <summary>
    /// UpperSection calls this through a ContentPanel reference, so its SetRaiseOnPress calls
    /// request visibility instead of reaching the base method.
    /// </summary>
    public new void SetRaiseOnPress(bool show) => this.RequestVisibility(show);
    public ContentPanel(MsoStore store)
    {
        this.store = store;

        this.AutoScaleMode = AutoScaleMode.Inherit;
        this.Location = new Point(0, 0);

        this.SetCursorLocked(true);

        contentArea = new Panel();
        contentArea.Location = new Point(4, 4);
        contentArea.BackColor = Color.White;
        contentArea.Dock = DockStyle.Fill;
        contentArea.BringToFront();

        // Calls the base method directly, bypassing the hiding version above.
        base.SetRaiseOnPress(false);
        this.SetMinimizeButtonVisible(false);
        this.SetCloseButtonVisible(false);

        contentArea.Size = this.InnerSize;
        this.AttachChildControl(contentArea);

        this.Cursor = Cursors.Default;

        this.Visible = false;
    }

    /// <summary>
    /// Returns the first non-zero b() among the contained ItemPanels in collection order, or 150
    /// when there is none. UpperSection.FitPaneHeight caps the pane height with this value.
    /// </summary>
    public new int IsMaximizeButtonVisible()
    {
        ItemPanel testSetupContentControl;

        if (contentArea != null && contentArea.Controls.Count > 0)
        {
            foreach (Control control in contentArea.Controls)
            {
                if (control is ItemPanel)
                {
                    testSetupContentControl = control as ItemPanel;

                    if (testSetupContentControl != null)
                    {
                        if (testSetupContentControl.b() != 0)
                        {
                            return testSetupContentControl.b();
                        }
                    }
                }
            }
        }

        return 150;
    }

    public void AddItem(ItemPanel testSetupContentControl)
    {
        // Duplicate adds are ignored. Every item is docked to fill the same area, so later items
        // overlap earlier ones.
        if (!contentArea.Controls.Contains(testSetupContentControl))
        {
            testSetupContentControl.Dock = DockStyle.Fill;
            contentArea.Controls.Add(testSetupContentControl);
        }
    }

    public void RemoveItem(ItemPanel testSetupContentControl)
    {
        if (contentArea.Contains(testSetupContentControl))
        {
            contentArea.Controls.Remove(testSetupContentControl);
        }
    }

    public new void IsCloseButtonVisible()
    {
        this.Minimize();
    }

    public new void GetHeaderSize()
    {
        this.Restore();
    }

    public bool Contains(ItemPanel testSetupContentControl)
    {
        return contentArea.Contains(testSetupContentControl);
    }

    /// <summary>
    /// True only when the first child of the inner panel is a visible ItemPanel; later children are
    /// not checked.
    /// </summary>
    public new bool IsAutoFitToChild()
    {
        ItemPanel testSetupContentControl;

        if (contentArea != null && contentArea.Controls.Count > 0)
        {
            testSetupContentControl = contentArea.Controls[0] as ItemPanel;

            if (testSetupContentControl != null)
            {
                if (testSetupContentControl.Visible)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void ApplyDisplaySettings(DisplaySettings toolbar)
    {
    }

    protected override void OnCreateControl()
    {
        // headerText, and so HeaderText, stays null until the control is created.
        headerText = Resources.ne();

        base.OnCreateControl();
    }
    protected override void OnSizeChanged(EventArgs e)
    {
        if (this.GetWindowState() != FormWindowState.Minimized)
        {
            if (!contentArea.Visible)
            {
                contentArea.Visible = true;
            }
        }
        else
        {
            if (contentArea.Visible)
            {
                contentArea.Visible = false;
            }
        }

        if (contentArea.Size != this.InnerSize)
        {
            contentArea.Size = this.InnerSize;
        }

        base.OnSizeChanged(e);
    }
}
