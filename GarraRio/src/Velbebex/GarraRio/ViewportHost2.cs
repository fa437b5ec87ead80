/*
 * A layout host that owns a lower pane and drives its lock state, offset and height. It keeps the
 * pane's item list in step with the channel store: each ActiveChanged event adds the data cache
 * when it has a decoder and removes it otherwise. The offset is stored both in pixels and as a
 * ratio of the pane's height. AdjustPosition turns the pixel offset back into a pane height, but
 * only while the pane is in the normal window state.
 */
namespace Velbebex.GarraRio
{
    using System;
    using System.Windows.Forms;

    internal class ViewportHost2 : LayoutHost, IDisposable
    {
        private readonly LowerSection lowerSection;
        private bool locked;
        private int offset;
        private float offsetRatio;

        public bool IsLocked()
        {
            return locked;
        }

        /// <summary>
        /// The pane is collapsed exactly while the host is locked; setting the same value again
        /// does nothing.
        /// </summary>
        public void SetLocked(bool value)
        {
            if (locked != value)
            {
                locked = value;
                lowerSection.SetCollapsed(locked);
            }
        }

        public int GetOffset()
        {
            return offset;
        }

        /// <summary>
        /// Zero counts as unset and is replaced by 0.5, so a stored zero ratio is never returned.
        /// </summary>
        public float GetOffsetRatio()
        {
            if (offsetRatio == 0f)
            {
                offsetRatio = 0.5f;
            }
            return offsetRatio;
        }

        public Control GetPane()
        {
            return lowerSection;
        }

        /// <summary>
        /// The pane is created before SetOffset because SetOffset reads its height. If that height
        /// is zero here, the ratio stays 0 and reads back as 0.5.
        /// </summary>
        public ViewportHost2(ChannelStore store)
        {
            lowerSection = new LowerSection(store);
            locked = false;
            this.SetOffset(0);
            lowerSection.SetController(this);
            // The handler is an anonymous delegate, so this class holds no reference that could
            // remove it from the store later.
            store.ActiveChanged += delegate(object sender, DataCacheEventArgs e)
            {
                if (e.GetDataCache().Decoder != null)
                    lowerSection.AddItem(e.GetDataCache());
                else
                    lowerSection.RemoveItem(e.GetDataCache());
            };
        }

        public void AddControl(Control control, bool fill)
        {
            lowerSection.SetContent(control, fill);
        }

        public void SetContent(GraphView2 graph)
        {
            lowerSection.AttachTo(graph);
        }

        public void ApplyWindowState(bool visible, FormWindowState state, LayoutHost host)
        {
            lowerSection.ApplyState(visible, state, host);
        }

        /// <summary>
        /// The ratio is only updated when the pane has a height, avoiding a division by zero; e.g.
        /// offset 150 with height 300 gives 0.5.
        /// </summary>
        public void SetOffset(int value)
        {
            offset = value;
            if (lowerSection.Height != 0)
            {
                offsetRatio = (float)offset / (float)lowerSection.Height;
            }
        }

        /// <summary>
        /// If fewer than SplitterMinExtra pixels would remain past the offset, the height is capped
        /// instead. E.g. parent 500, minimum 100, splitter 4 and offset 450 leave 50, so the height
        /// becomes 396. Otherwise the height equals the offset.
        /// </summary>
        public void AdjustPosition()
        {
            if (lowerSection.PaneWindowState == FormWindowState.Normal)
            {
                if (lowerSection.ParentHeight - offset < lowerSection.SplitterMinExtra)
                {
                    lowerSection.PaneHeight = lowerSection.ParentHeight - lowerSection.SplitterMinExtra - lowerSection.SplitterHeight;
                    return;
                }
                lowerSection.PaneHeight = offset;
            }
        }

        /// <summary>
        /// Disposes the pane only; the store subscription made in the constructor remains.
        /// </summary>
        public void Dispose()
        {
            lowerSection.Dispose();
        }
    }
}
