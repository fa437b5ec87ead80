/*
 * A floating panel hosting a tab control whose pages each wrap a scope view. Helpers find, rename
 * or remove the page that contains a given data cache's view. Both resize overrides return false.
 * On each size change the tab control is hidden while the window is minimized and sized to the
 * area below the header. The header text is loaded from a resource when the control is created.
 * Several base members are hidden with new versions; e.g. IsMaximizeButtonVisible returns a height
 * rather than a flag.
 */
namespace Velbebex.GarraRio
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    partial class TabbedPageView : FloatingPanel
    {
        private string _menuText;
        private ChannelStore _store;

        /// <summary>
        /// The area left for the tabs is 6 pixels narrower than the panel and lower by the header
        /// height plus 6. E.g. a 300x200 panel with a 20-pixel header gives 294x174.
        /// </summary>
        private Size ScopeSize()
        {
            return new Size(Width - 6, Height - base.GetHeaderSize().Height - 6);
        }

        /// <summary>
        /// Reports the panel's own visibility.
        /// </summary>
        public new bool IsMinimizeButtonVisible()
        {
            return Visible;
        }

        /// <summary>
        /// Forwards the flag unchanged to RequestVisibility.
        /// </summary>
        public new void SetRaiseOnPress(bool canClose)
        {
            this.RequestVisibility(canClose);
        }

        #region FloatingPanel Overrides
        protected override bool CanResizeHorizontal
        {
            get
            {
                return false;
            }
        }

        protected override bool CanResizeVertical
        {
            get
            {
                return false;
            }
        }

        protected override string HeaderText
        {
            get
            {
                return _menuText;
            }
        }
        #endregion FloatingPanel Overrides

        /// <summary>
        /// Returns the preferred height of the selected page's first control when it is a
        /// ColumnFilterPanel. Otherwise, including when there are no tabs or no selection, it
        /// returns 100.
        /// </summary>
        public new int IsMaximizeButtonVisible()
        {
            if (this.miniScopeTabControl != null && this.miniScopeTabControl.Controls.Count > 0)
            {
                TabPage tp = this.miniScopeTabControl.SelectedTab;
                if (tp != null && tp.Controls.Count > 0)
                {
                    ColumnFilterPanel miniScopeTabPage = tp.Controls[0] as ColumnFilterPanel;
                    if (miniScopeTabPage != null)
                    {
                        return miniScopeTabPage.GetPreferredHeight();
                    }
                }
            }
            return 100;
        }

        public bool UpdateTabTitle(DataCache tabPage)
        {
            // A null cache, scope view or view is rejected up front, since the page search below
            // needs the view.
            if (tabPage == null || tabPage.ScopeView() == null || tabPage.ScopeView().View() == null) return false;

            foreach (TabPage mstp in this.miniScopeTabControl.Controls)
            {
                if (mstp.Contains(tabPage.ScopeView().View()))
                {
                    // Only the first matching page is renamed. Its text becomes the scope view
                    // name, a dash, and the scope view's string form.
                    mstp.Text = tabPage.ScopeView().Name + " - " + tabPage.ScopeView();
                    return true;
                }
            }
            return false;
        }

        public void RemoveTab(DataCache tabPage)
        {
            // Null input is ignored silently; otherwise every page containing the cache's view is
            // removed.
            if (tabPage == null || tabPage.ScopeView() == null || tabPage.ScopeView().View() == null) return;

            foreach (TabPage mstp in this.miniScopeTabControl.Controls)
            {
                if (mstp.Contains(tabPage.ScopeView().View()))
                {
                    this.miniScopeTabControl.Controls.Remove(mstp);
                }
            }
        }

        public bool ContainsTab(DataCache tabPage)
        {
            // True only when some page contains the cache's view; invalid input gives false.
            if (tabPage == null || tabPage.ScopeView() == null || tabPage.ScopeView().View() == null) return false;

            foreach (TabPage mstp in this.miniScopeTabControl.Controls)
            {
                if (mstp.Contains(tabPage.ScopeView().View()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when any page's first control is a visible ColumnFilterPanel with a scope view; an
        /// empty tab control gives false.
        /// </summary>
        public new bool IsCloseButtonVisible()
        {
            foreach (TabPage tabPage in this.miniScopeTabControl.Controls)
            {
                if (tabPage != null && tabPage.Controls.Count > 0)
                {
                    ColumnFilterPanel miniScopeTabPage = tabPage.Controls[0] as ColumnFilterPanel;
                    if (miniScopeTabPage != null && miniScopeTabPage.ScopeView() != null && miniScopeTabPage.Visible)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Printing has no effect on this panel.
        /// </summary>
        public void SetPrinter(DisplaySettings printer) { }

        protected override void OnCreateControl()
        {
            // Until this runs, HeaderText returns null.
            _menuText = Properties.Resources.RP_DEVICE_SMALL_OSCILLOSUCOPE;

            base.OnCreateControl();
        }

        // Resize the tab control to the correct size
        protected override void OnSizeChanged(System.EventArgs e)
        {
            // The tab control is hidden and resized before the base handler runs, so the base sees
            // the updated layout.
            this.miniScopeTabControl.Visible = (this.GetWindowState() != FormWindowState.Minimized);
            this.miniScopeTabControl.Size = ScopeSize();
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Only the store's resources are released; the reference itself is kept.
        /// </summary>
        private void ReleaseStore()
        {
            if (_store != null)
            {
                _store.ReleaseResources();
            }
        }
    }
}
