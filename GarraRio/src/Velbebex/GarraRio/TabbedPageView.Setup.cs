namespace Velbebex.GarraRio
{
    using System.Windows.Forms;

    /// <summary>
    /// The tab control of the lower section's pane: one tab per decoded channel's packet table.
    /// </summary>
    partial class TabbedPageView
    {
        private readonly TabControl miniScopeTabControl = new TabControl();

        public TabbedPageView(ChannelStore store)
        {
            _store = store;
            miniScopeTabControl.Location = new System.Drawing.Point(3, base.GetHeaderSize().Height + 3);
            Controls.Add(miniScopeTabControl);
            // Hidden as its requested visibility starts, until a table is added.
            Visible = false;
        }

        /// <summary>Shows the cache's packet table in a tab of its own (once) and selects it.</summary>
        public void a(DataCache cache)
        {
            PacketTableModel table = cache.ScopeView();
            if (table == null)
                return;
            if (!ContainsTab(cache))
            {
                TabPage page = new TabPage();
                table.View().Dock = DockStyle.Fill;
                page.Controls.Add(table.View());
                miniScopeTabControl.TabPages.Add(page);
                table.ReloadPackets();
            }
            UpdateTabTitle(cache);
            foreach (TabPage page in miniScopeTabControl.TabPages)
                if (page.Contains(table.View()))
                    miniScopeTabControl.SelectedTab = page;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                ReleaseStore();
            base.Dispose(disposing);
        }
    }
}
