using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

internal partial class ViewportPanel : IClientSized
{
    private readonly ILayoutInfo cLayoutInfo;

    /// <summary>
    /// One host per cell of the largest grid (3 x 3); the manager shows as many as the layout has
    /// cells.
    /// </summary>
    public ViewportPanel(IViewportChildFactory factory, BufferSynchroniser synchroniser, DataDispatcher dispatcher, CaptureWindow2 deviceModelAdapters, DataSource dataSource, FileDropHandler fileDropHandler)
    {
        // Layout waits until the manager below exists: OnLayout reads its cell bounds.
        this.SuspendLayout();
        this.cViewports = new List<IViewportContainer>();
        this.cViewportHosts = new TabViewportHost[9];
        for (int i = 0; i < this.cViewportHosts.Length; i++)
        {
            this.cViewportHosts[i] = new TabViewportHost(this, fileDropHandler);
            this.cViewportHosts[i].AddViewportHandler(this.pViewport_OnViewportChildSelectedChanged);
            this.cViewportHosts[i].AddChildHandler(this.pUserControlCtrl_SelectedViewportChildChanged);
        }
        this.cPlaceholderPanel = new Panel();
        this.cPlaceholderPanel.Dock = DockStyle.Fill;
        this.Controls.Add(this.cPlaceholderPanel);
        this.cClientSized = this;
        this.cViewportManager = new ViewportManager(this, this.cClientSized, factory, new ViewUpdater(synchroniser, deviceModelAdapters, dataSource), dispatcher, deviceModelAdapters.GetWindowType(), dataSource, new PropertiesUpdater());
        this.cLayoutInfo = this.cViewportManager;
        // The placeholder covers the empty grid until the first view is laid out.
        this.cViewportManager.LayoutChanged += this.HidePlaceholder;
        this.ResumeLayout();
    }

    public event MethodInvoker SelectedViewportChildChanged
    {
        add { this.cViewportManager.SelectedViewportChildChanged += value; }
        remove { this.cViewportManager.SelectedViewportChildChanged -= value; }
    }

    public void AddOneViewport()
    {
        TabViewportHost host = this.cViewportHosts[this.cViewports.Count];
        this.cViewports.Add(host);
        this.Controls.Add(host);
    }

    public void RemoveOneViewport()
    {
        TabViewportHost host = (TabViewportHost)this.cViewports[this.cViewports.Count - 1];
        this.cViewports.RemoveAt(this.cViewports.Count - 1);
        this.Controls.Remove(host);
    }

    /// <summary>
    /// Captures the mouse for a splitter drag (orientation 1 vertical, 0 horizontal).
    /// </summary>
    public void SetCapture(int orientation, int position)
    {
        this.Capture = true;
    }

    /// <summary>
    /// Shows the view in its viewport and gives it the focus.
    /// </summary>
    public void SetLastFocusedChild(ScopeViewBase viewportChild)
    {
        this.cViewportManager.ShowViewportChild(viewportChild);
        viewportChild.Focus();
    }

    /// <summary> Draws the views of the current buffer before returning, for a picture or print </summary>
    public void DrawNow()
    {
        this.cViewportManager.DrawNow();
    }

    public void SetMinimumSize(Size size)
    {
        this.MinimumSize = size;
    }

    public Rectangle GetClientRectangle()
    {
        return this.ClientRectangle;
    }
}
