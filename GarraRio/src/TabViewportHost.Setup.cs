using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

internal partial class TabViewportHost
{
    private readonly TabControl _panel;

    /// <summary>
    /// A viewport of the grid: its views sit on the pages of a tab strip; files and views can be
    /// dropped on it.
    /// </summary>
    public TabViewportHost(IViewportGrid viewportGrid, FileDropHandler fileDropHandler)
    {
        _viewportChildren = new List<ScopeViewBase>();
        _focusPen = new Pen(SystemColors.Highlight, 2f);
        _viewport = new ViewportController(this, viewportGrid, fileDropHandler);
        _panel = new TabControl();
        _panel.AllowDrop = true;
        // The tab strip covers the host, so drops on it are the host's.
        _panel.DragEnter += delegate(object sender, DragEventArgs e) { OnDragEnter(e); };
        _panel.DragOver += delegate(object sender, DragEventArgs e) { OnDragOver(e); };
        _panel.DragDrop += delegate(object sender, DragEventArgs e) { OnDragDrop(e); };
        Controls.Add(_panel);
        AllowDrop = true;
        SetStyle(ControlStyles.ResizeRedraw, true);
        SubscribeToEvents();
    }

    /// <summary>
    /// The tab strip is shown, and its tabs can be dragged, only while the views sit on tabs.
    /// </summary>
    private void SetTabArrangeEnabled(bool enabled)
    {
        _panel.Visible = enabled;
    }

    private void HandleMouseDown(object sender, MouseEventArgs e)
    {
        _viewport.HandleMouseDown(e);
    }
}
