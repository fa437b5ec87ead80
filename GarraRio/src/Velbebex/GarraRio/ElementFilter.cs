/*
 * Builds and queries a list of visible element positions in the active document's circular buffer,
 * driven by the stored test results for one runner. FilterElements must run first. Until it does,
 * the mapping methods pass indices through unchanged and VisibleCount reports the full buffer
 * size. Each call rebuilds the list from scratch in ascending buffer order.
 */
namespace Velbebex.GarraRio
{
    using System;
    using System.Collections.Generic;

    internal class ElementFilter
    {
        private readonly InterfaceManager manager;
        private List<int> visibleIndices;
        private bool filtered;

        public ElementFilter(InterfaceManager manager)
        {
            this.manager = manager;
        }

        public void FilterElements(ITestRunner runner)
        {
            filtered = true;
            TestDataStore store = manager.GetActiveDocument().TestStore;
            AcquisitionContext buffer = manager.GetActiveDocument().CircularBuffer;
            visibleIndices = new List<int>();
            for (int i = 0; i < this.TotalCount(); i++)
            {
                // The flag is sticky. Once an element has no stored result, IsFiltered turns false
                // and stays false for the rest of the loop, so that element and every later one is
                // kept. With a null runner every element is kept.
                filtered = this.IsFiltered() & (runner == null || store.HasResult(runner, buffer[i].GetId()));
                if (!filtered || runner == null || store.GetResult(runner, buffer[i].GetId()))
                {
                    visibleIndices.Add(i);
                }
            }
        }

        /// <summary>
        /// Maps a visible position to a buffer position. With no list or an empty one, the index
        /// passes through. Out-of-range input falls back to the first visible element; e.g. for the
        /// list [2,5,9], 1 gives 5 and 7 gives 2.
        /// </summary>
        public int MapToVisibleIndex(int index)
        {
            if (visibleIndices == null || visibleIndices.Count < 1)
            {
                return index;
            }
            if (index < 0 || index > visibleIndices.Count - 1)
            {
                index = 0;
            }
            return visibleIndices[index];
        }

        /// <summary>
        /// Reverse lookup by linear search. IndexOf returns -1 for a buffer index not in the list,
        /// and that is clamped to 0; e.g. for [2,5,9], 9 gives 2 and 4 gives 0.
        /// </summary>
        public int MapToSourceIndex(int index)
        {
            if (visibleIndices == null)
            {
                return index;
            }
            return Math.Max(visibleIndices.IndexOf(index), 0);
        }

        public int VisibleCount()
        {
            if (visibleIndices == null)
            {
                return this.TotalCount();
            }
            return visibleIndices.Count;
        }

        /// <summary>
        /// Zero when the active document has no current viewport child, so FilterElements then
        /// yields an empty list.
        /// </summary>
        private int TotalCount()
        {
            IDocumentWindow document = manager.GetActiveDocument();
            if (document.CurrentViewportChild != null)
            {
                return document.CircularBuffer.NumElements;
            }
            return 0;
        }

        public bool IsFiltered()
        {
            return filtered;
        }
    }
}
