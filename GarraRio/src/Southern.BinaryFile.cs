/*
 * Lays out a grid of viewports, each hosting one or more scope views, and tracks which views
 * exist, where they sit, which one is selected and which channels they show. A layout change goes
 * through pSetLayout, which rebuilds the splitter edges, their stored fractions and the row-major
 * cells, places the splitters with pInvalidateGrid, and then resizes the viewport list in
 * pUpdateViewportCount. ViewportPanel reads GetCellBounds during its layout pass. Splitter
 * positions are kept as fractions of the client size, so resizes re-derive pixels from them. Views
 * are added and removed through pAddViewportChild and pRemove, which keep cViewportChildren, focus
 * handling and the data updater in step, and automatic layout re-picks the grid after each change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Velbebex.GarraRio;

internal sealed partial class ViewportManager : IViewportGrid, IDisposable, IDataReceiver
{
    /// <summary>
    /// The panel whose viewport list, cursor, mouse capture and host layout calls this class
    /// drives; every viewport lookup goes through its GetViewportList.
    /// </summary>
    private readonly ViewportPanel cViewportsControlReference;
    /// <summary>
    /// Supplies the client rectangle that all splitter fractions are measured against, and receives
    /// the minimum size computed in pSetLayout.
    /// </summary>
    private readonly IClientSized viewportsContainerControl;
    /// <summary>
    /// Factory used only by AddViewport to create new children.
    /// </summary>
    private readonly IViewportChildFactory viewportContainer;
    /// <summary>
    /// Column boundaries: the length is columns + 1, the two ends are EdgeSplitter instances and
    /// the inner ones are InnerSplitter, so code that casts to InnerSplitter only touches indices 1
    /// to Length - 2. cHorizontalSplitters below follows the same pattern for rows.
    /// </summary>
    private IEdge[] cVerticalSplitters;
    private IEdge[] cHorizontalSplitters;
    /// <summary>
    /// Inner splitter positions as fractions of the client width, one per inner splitter (columns -
    /// 1 entries); entry i belongs to splitter i + 1. These survive resizes, unlike pixel
    /// positions.
    /// </summary>
    private decimal[] cVerticalPositions;
    private decimal[] cHorizontalPositions;
    /// <summary>
    /// One cell per viewport in row-major order, so cell index = row * columns + column, matching
    /// the order in which the panel lays out its viewports.
    /// </summary>
    private EdgeBounds[] cGridCells;
    /// <summary>
    /// Index of the splitter grabbed in BeginSplitterDrag, read against the array chosen by the
    /// drag orientation.
    /// </summary>
    private int cCurrentSplitter;
    private bool cShowViewportNames;
    private bool cAutomaticLayout;
    private int cNumRows;
    private int cNumColumns;
    /// <summary>
    /// Viewport holding the UI context; changed only through SetViewportContext, so the previous
    /// one is unset first. Distinct from cSelectedViewportChild, which tracks the selected view.
    /// </summary>
    private IViewportContainer cSelectedViewport;
    private bool cDisposed;
    /// <summary>
    /// Every child across all viewports, in add order; pRemove and pAddViewportChild keep this
    /// list, the Enter hookup and the tracking in cDataResultsList in step.
    /// </summary>
    private readonly List<ScopeViewBase> cViewportChildren;
    /// <summary>
    /// Receives TrackChild and UntrackChild as children come and go, and does the graph refreshes
    /// for ReceiveData and DrawNow.
    /// </summary>
    private readonly ViewUpdater cDataResultsList;
    private readonly DataDispatcher cDualCaptureFrameManager;
    private ScopeViewBase cSelectedViewportChild;
    private readonly Velbebex.GarraRio.Gui.CaptureWindowType cCaptureWindowType;
    private readonly DataSource cDataSource;

    private void pRefreshPropertiesUpdater()
    {
        this.cPropertiesUpdater.lnm();
    }

	#region Private
	#region Constants

	/// <summary>
	/// Pixel minimums per cell, used both to clamp splitter placement in pInvalidateGrid and to
	/// compute the container's minimum size in pSetLayout.
	/// </summary>
	private const int pMinimumViewportWidth = 133;
	private const int pMinimumViewportHeight = 100;

	#endregion

	/// <summary>
	/// Fixed at 4, the same limit that is hard-coded in CanArrangeViewports.
	/// </summary>
	public static int GetMaxViewportCount()
	{
		return 4;
	}

	public static int GetMaxSplitCount()
	{
		return 4;
	}

    #region Splitters		

	/// <summary>
	/// Counts viewports with no children; RemoveViewportChild2 subtracts this count to decide how
	/// many cells the re-picked layout needs.
	/// </summary>
	private int pNumEmptyViewports()
	{
		int numEmpty = 0;
		foreach (IViewportContainer viewport in this.cViewportsControlReference.GetViewportList())
		{
			if (viewport.ViewportChildCount == 0)
			{
				numEmpty++;
			}
		}
		return numEmpty;
	}

	/// <summary>
	/// Resizes the viewport list to newCount without losing children. Children of viewports dropped
	/// from the end are pulled out first, then viewports are added or removed under suspended
	/// layout. The pulled children are re-added through the single-argument pAddViewportChild, and
	/// any viewport still empty borrows a child from an old viewport that holds more than one.
	/// Example: going from 4 viewports to 2 collects the children of viewports 2 and 3 before
	/// RemoveOneViewport runs.
	/// </summary>
	private void pUpdateViewportCount(int newCount)
	{
		List<ScopeViewBase> removedViewportChildren = new List<ScopeViewBase>();
		// A copy of the list, so later adds and removes on the panel leave this snapshot of the
		// old viewports intact for the borrowing pass below.
		List<IViewportContainer> viewports = new List<IViewportContainer>(this.cViewportsControlReference.GetViewportList());

		int numberToRemove = viewports.Count - newCount;

		// Extract surplus viewport children into a separate list for reassigning below.
		if (numberToRemove > 0)
		{
			// Children are copied before removal because RemoveViewportChild changes the
			// collection being enumerated.
			for (int i = viewports.Count - numberToRemove; i < viewports.Count; i++)
			{
				List<ScopeViewBase> viewportChildren = new List<ScopeViewBase>(viewports[i].ViewportChildren);
				foreach (ScopeViewBase viewportChild in viewportChildren)
				{
					removedViewportChildren.Add(viewportChild);
					viewports[i].RemoveViewportChild(viewportChild);
				}
			}
		}

		// Now update the number of viewports
		int numberToAdd = newCount - viewports.Count;
		// When the count is unchanged the grid cells may still have moved, so a layout pass is
		// forced instead.
		if (newCount != this.cViewportsControlReference.GetViewportList().Count)
		{
			this.cViewportsControlReference.SuspendHostLayout();

			// Add or remove viewports
			if (numberToAdd < 0)
			{
				// numberToAdd is negative here, so counting i down to it removes exactly
				// -numberToAdd viewports.
				for (int i = 0; i > numberToAdd; i--)
				{
					this.cViewportsControlReference.RemoveOneViewport();
				}
			}
			else if (numberToAdd > 0)
			{
				for (int i = 0; i < numberToAdd; i++)
				{
					this.cViewportsControlReference.AddOneViewport();
				}
			}

			cViewportsControlReference.ResumeHostLayout();
		}
		else
		{
			this.cViewportsControlReference.PerformHostLayout();
		}

		// Move surplus viewport children into the new viewports
		if (removedViewportChildren.Count > 0 && !this.cViewportsControlReference.GetViewportList().Contains(this.cSelectedViewport))
		{
			// The old selected viewport was removed, so selection falls back to the first viewport
			// before children are re-added, because pAddViewportChild targets SelectedViewport
			// when automatic layout is off.
			this.cSelectedViewport = null;
			this.SetViewportContext(this.cViewportsControlReference.GetViewportList()[0]);
		}
		foreach (ScopeViewBase viewportChild in removedViewportChildren)
		{
			this.pAddViewportChild(viewportChild);
		}

		foreach (IViewportContainer viewport in this.cViewportsControlReference.GetViewportList())
		{
			if (viewport.ViewportChildCount == 0)
			{
				foreach (IViewportContainer viewport2 in viewports)
				{
					if (viewport2.ViewportChildCount > 1)
					{
						// Move the first non-selected viewport child to the new viewport
						IEnumerator<ScopeViewBase> iterator = viewport2.ViewportChildren.GetEnumerator();
						// Two MoveNext calls land on the second child in enumeration order; the
						// count check above guarantees that it exists.
						iterator.MoveNext();
						iterator.MoveNext();
						ScopeViewBase viewportChild = iterator.Current;
						viewport2.RemoveViewportChild(viewportChild);
						viewport.AddViewportChild(viewportChild);
					}
				}
			}
		}

		// Set initial context (if necessary).
		if (this.cSelectedViewport == null)
		{
			// Ensures some viewport carries context after the resize; this requires at least one
			// viewport.
			this.SetViewportContext(this.cViewportsControlReference.GetViewportList()[0]);
		}
	}

	#endregion

	#region Arranging Viewports

	/// <summary>
	/// Arranges the viewport children in an orderly fashion into viewports.
	/// </summary>
	public void ArrangeViewportChildren()
	{
		// Gathers every child that is not its viewport's selected child, so each viewport keeps
		// the one it shows.
		List<ScopeViewBase> list = new List<ScopeViewBase>();
		foreach (IViewportContainer viewport in this.cViewportsControlReference.GetViewportList())
		{
			ScopeViewBase viewportChildToKeep = viewport.GetSelectedViewportChild();

			foreach (ScopeViewBase viewportChild in viewport.ViewportChildren)
			{
				if (viewportChild != viewportChildToKeep)
				{
					list.Add(viewportChild);
				}
			}
		}

		// Hands the gathered children out in order, one per empty viewport, stopping when they run
		// out; viewports that already hold a child are skipped. Each move raises LayoutChanged.
		foreach (IViewportContainer viewport in this.cViewportsControlReference.GetViewportList())
		{
			if (list.Count == 0)
			{
				break;
			}

			if (viewport.ViewportChildCount == 0)
			{
				ScopeViewBase viewportChild = list[0];
				this.MoveViewportChild(viewportChild, viewport);
				list.Remove(viewportChild);
			}
		}

	}

    /// <summary>
    /// Indicates whether viewport children can currently be arranged in the viewports.
    /// </summary>
    public bool CanArrangeViewportChildren
    {
        // True only when one viewport holds more than one child and another holds none, which is
        // exactly when ArrangeViewportChildren would move something.
        get
        {
            bool hasMultiple = false;
            bool hasEmpty = false;
            foreach (IViewportContainer viewport in this.cViewportsControlReference.GetViewportList())
            {
                if (viewport.ViewportChildCount > 1)
                {
                    hasMultiple = true;
                }
                else if (viewport.ViewportChildCount == 0)
                {
                    hasEmpty = true;
                }
            }

            return (hasMultiple && hasEmpty);
        }
    }
		
    #endregion
		
    #region Splitters

	/// <summary>
	/// Spreads the inner splitters evenly: with n entries, entry i becomes (i + 1) / (n + 1).
	/// Example: two inner splitters give 1/3 and 2/3.
	/// </summary>
	private void pResetGridPositions()
	{
		for (int i = 0; i < this.cVerticalPositions.Length; i++)
		{
			this.cVerticalPositions[i] = (i + 1) * ((decimal)1 / (this.cVerticalPositions.Length + 1));
		}

		for (int i = 0; i < this.cHorizontalPositions.Length; i++)
		{
			this.cHorizontalPositions[i] = (i + 1) * ((decimal)1 / (this.cHorizontalPositions.Length + 1));
		}
	}

	/// <summary>
	/// Starts dragging the splitter under the mouse, if any.
	/// </summary>
	public void BeginSplitterDrag(MouseEventArgs sender)
	{
		// Only a left-button press can start a drag.
		if (sender.Button != MouseButtons.Left)
		{
			return;
		}

		// Hit-tests the inner vertical splitters first, then the horizontal ones, and the first
		// rectangle that contains the point wins. Orientation 1 is used for vertical and 0 for
		// horizontal, matching the values passed to SetCapture and to the InnerSplitter
		// constructors in pSetLayout.
		for (int i = 1; i < this.cVerticalSplitters.Length - 1; i++)
		{
			Rectangle rect = ((InnerSplitter)this.cVerticalSplitters[i]).a();

			if (rect.Contains(new Point(sender.X, sender.Y)))
			{
				this.cCurrentSplitter = i;
				this.cDragOrientation = 1;
				this.cViewportsControlReference.SetCursor(Cursors.VSplit);
				this.cViewportsControlReference.SetCapture(1, this.cVerticalSplitters[i].Position);
				return;
			}
		}

		for (int i = 1; i < this.cHorizontalSplitters.Length - 1; i++)
		{
			Rectangle rect = ((InnerSplitter)this.cHorizontalSplitters[i]).a();

			if (rect.Contains(new Point(sender.X, sender.Y)))
			{
				this.cCurrentSplitter = i;
				this.cDragOrientation = 0;
				this.cViewportsControlReference.SetCursor(Cursors.HSplit);
				this.cViewportsControlReference.SetCapture(0, this.cHorizontalSplitters[i].Position);
				return;
			}
		}
	}

	/// <summary>
	/// Converts the current pixel positions of the inner splitters back into fractions of the
	/// client width and height. A zero size is skipped because decimal division by zero throws.
	/// </summary>
	private void pUpdatePositions()
	{
		Rectangle r = viewportsContainerControl.GetClientRectangle();

		if (r.Width > 0)
		{
			for (int i = 1; i < this.cVerticalSplitters.Length - 1; i++)
			{
				this.cVerticalPositions[i - 1] = (decimal)(this.cVerticalSplitters[i].Position) / (decimal)r.Width;
			}
		}

		if (r.Height > 0)
		{
			for (int i = 1; i < this.cHorizontalSplitters.Length - 1; i++)
			{
				this.cHorizontalPositions[i - 1] = (decimal)(this.cHorizontalSplitters[i].Position) / (decimal)r.Height;
			}
		}
	}

	/// <summary>
	/// Invalidates the grid display.
	/// </summary>
	public void RefreshLayout()
	{
		// Order matters: pInvalidateGrid first places the splitters from the stored fractions and
		// clamps them, then pUpdatePositions stores the clamped result as the new fractions.
		this.pInvalidateGrid();
		this.pUpdatePositions();
	}



    /// <summary>
    /// Places the inner splitters in pixels from the stored fractions, keeping each cell at least
    /// the minimum size when the client area allows it. If the area cannot hold all the minimums,
    /// cells are divided evenly from the previous splitter. Otherwise each cell's raw width is at
    /// least the minimum, and any total excess over the client width is taken back from the cells
    /// in proportion to how far each exceeds the minimum. Rows are handled the same way with
    /// heights.
    /// </summary>
    private void pInvalidateGrid()
    {
        int[] widthsRaw = new int[cVerticalSplitters.Length - 1];
        int[] widthsRawShort = new int[cVerticalSplitters.Length - 1];
        float[] widthsShrinkFactors = new float[cVerticalSplitters.Length - 1];

        int[] heightsRaw = new int[cHorizontalSplitters.Length - 1];
        int[] heightsRawShort = new int[cHorizontalSplitters.Length - 1];
        float[] heightsShrinkFactors = new float[cHorizontalSplitters.Length - 1];

        Rectangle r = this.viewportsContainerControl.GetClientRectangle();
        // Example: 3 columns need 3 * 133 = 399 pixels, so a 300-wide client falls into the even
        // split, each step adding 300 / 3 = 100 to the previous splitter.
        if (r.Width < ((cVerticalSplitters.Length - 1) * pMinimumViewportWidth))
        {
            for (int i = 1; i < this.cVerticalSplitters.Length - 1; i++)
            {
                ((InnerSplitter)this.cVerticalSplitters[i]).a(this.cVerticalSplitters[i - 1].Position + (r.Width / (this.cVerticalSplitters.Length - 1)));
            }
        }
        else
        {
            for (int i = 1; i < this.cVerticalSplitters.Length - 1; i++)
            {
                ((InnerSplitter)this.cVerticalSplitters[i]).a(
                ((int)(this.cVerticalPositions[i - 1] * r.Width)));
            }


            for (int i = 0; i < widthsRaw.Length; i++)
            {
                widthsRaw[i] = Math.Max(pMinimumViewportWidth, cVerticalSplitters[i + 1].Position - cVerticalSplitters[i].Position);
            }

            int totalRawWidth = 0;
            foreach (int width in widthsRaw)
            {
                totalRawWidth += width;
            }

            // Example, assuming edges at 0 and 600 with two columns and a stored fraction of 0.8:
            // the inner splitter goes to 480, and the raw widths are 480 and max(133, 120) = 133,
            // total 613, so 13 is over. The shrink lengths are 347 and 0, the factors 1 and 0, and
            // the splitter moves to 0 + 480 - 13 = 467, leaving 133 for the right cell.
            int totalRawOverFilledWidth = totalRawWidth - r.Width;

            if (totalRawOverFilledWidth > 0)
            {
                int totalWidthsShrinkLength = 0;
                for (int i = 0; i < widthsRaw.Length; i++)
                {
                    widthsRawShort[i] = widthsRaw[i] - pMinimumViewportWidth;
                    totalWidthsShrinkLength += widthsRawShort[i];
                }

                for (int i = 0; i < widthsRaw.Length; i++)
                {
                    widthsShrinkFactors[i] = ((float)widthsRawShort[i] / totalWidthsShrinkLength);
                }

                // Each inner splitter is placed relative to the one before it, which has already
                // moved in this loop, so the reductions accumulate from left to right.
                for (int i = 1; i < cVerticalSplitters.Length - 1; i++)
                {
                    ((InnerSplitter)cVerticalSplitters[i]).a(cVerticalSplitters[i - 1].Position + widthsRaw[i - 1] - ((int)(totalRawOverFilledWidth * widthsShrinkFactors[i - 1])));
                }
            }
        }


        // Same algorithm as for columns, using pMinimumViewportHeight and the client height.
        if (r.Height < ((cHorizontalSplitters.Length - 1) * pMinimumViewportHeight))
        {
            for (int i = 1; i < cHorizontalSplitters.Length - 1; i++)
            {
                ((InnerSplitter)cHorizontalSplitters[i]).a(cHorizontalSplitters[i - 1].Position + (r.Height / (cHorizontalSplitters.Length - 1)));
            }
        }
        else
        {
            for (int i = 1; i < cHorizontalSplitters.Length - 1; i++)
            {
                ((InnerSplitter)cHorizontalSplitters[i]).a(
                ((int)(cHorizontalPositions[i - 1] * r.Height)));
            }


            for (int i = 0; i < heightsRaw.Length; i++)
            {
                heightsRaw[i] = Math.Max(pMinimumViewportHeight, cHorizontalSplitters[i + 1].Position - cHorizontalSplitters[i].Position);
            }

            int totalRawHeight = 0;
            foreach (int height in heightsRaw)
            {
                totalRawHeight += height;
            }

            int totalRawOverFilledHeight = totalRawHeight - r.Height;

            if (totalRawOverFilledHeight > 0)
            {
                int totalRawLength = 0;
                for (int i = 0; i < heightsRaw.Length; i++)
                {
                    heightsRawShort[i] = heightsRaw[i] - pMinimumViewportHeight;
                    totalRawLength += heightsRawShort[i];
                }

                for (int i = 0; i < heightsRaw.Length; i++)
                {
                    heightsShrinkFactors[i] = ((float)heightsRawShort[i] / totalRawLength);
                }


                for (int i = 1; i < cHorizontalSplitters.Length - 1; i++)
                {
                    ((InnerSplitter)cHorizontalSplitters[i]).a(cHorizontalSplitters[i - 1].Position + heightsRaw[i - 1] - ((int)(totalRawOverFilledHeight * heightsShrinkFactors[i - 1])));
                }
            }
        }
    }

	#endregion

	/// <summary>
	/// Returns one rectangle per grid cell in row-major order. ViewportPanel.OnLayout sizes
	/// viewport i from rectangle i, so the viewport list and the cell array must have the same
	/// length and order.
	/// </summary>
	public Rectangle[] GetCellBounds()
	{
		Rectangle[] rects = new Rectangle[this.cGridCells.Length];

		for (int i = 0; i < rects.Length; i++)
		{
			rects[i] = this.cGridCells[i].GetBounds();
		}

		return rects;
	}

	#region Context

	/// <summary>
	/// Resets the cursor to the default.
	/// </summary>
	public void ClearCursor()
	{
		// Called when the mouse leaves the panel, together with releasing capture.
		this.cViewportsControlReference.SetCursor(Cursors.Default);
	}

	#endregion
	#endregion

	#region Public
	#region Process helpers

	/// <summary>
	/// Gets the valid viewport child.
	/// </summary>
	public ScopeViewBase GetValidViewportChild()
	{
        // Prefers the selected viewport's selected child. Otherwise it scans viewports in order
        // and returns the first non-empty one's selected child, or its first child if none is
        // selected. Returns null only when no viewport holds a child.
        if (cSelectedViewport != null && cSelectedViewport.GetSelectedViewportChild() != null)
		{
            return cSelectedViewport.GetSelectedViewportChild();
		}
		else
		{
			foreach (IViewportContainer viewport in this.cViewportsControlReference.GetViewportList())
			{
				if (viewport.ViewportChildCount != 0)
				{
                    if (viewport.GetSelectedViewportChild() != null)
                    {
                        return viewport.GetSelectedViewportChild();
                    }
                    else
                    {
                        foreach (ScopeViewBase viewportChild in viewport.ViewportChildren)
                        {
                            return viewportChild;
                        }
                    }
				}
			}
			return null;
		}
	}

	public IViewportContainer FindEmptyViewport()
	{
		// Falls back to the first viewport when none is empty, so under automatic layout a child
		// can still land in a viewport that already has children. Requires a non-empty viewport
		// list.
		IViewportContainer viewport = this.cViewportsControlReference.GetViewportList()[0];

		foreach (IViewportContainer viewport2 in this.cViewportsControlReference.GetViewportList())
		{
			if (viewport2.ViewportChildCount == 0)
			{
				viewport = viewport2;
				break;
			}
		}

		return viewport;
	}

	#region Selected viewport child

	/// <summary>
	/// Sets the selected child.
	/// </summary>
	/// <param name="viewportChild">The viewport child.</param>
	public void ShowViewportChild(ScopeViewBase viewportChild)
	{
		// The child must sit in some viewport; pGetViewportOfViewportChild returns null otherwise,
		// and the next call would throw.
		IViewportContainer viewport = this.pGetViewportOfViewportChild(viewportChild);
		viewport.SelectViewportChild(viewportChild);
		viewport.SetContext();
	}

	private void pViewportChild_Enter(object sender, EventArgs e)
	{
		// Focus entering a child makes it the selected child; this handler is hooked in
		// pAddViewportChild and unhooked in pRemove.
		this.SetSelectedViewportChild((ScopeViewBase)sender);
	}

	/// <summary>
	/// Sets the selected child.
	/// </summary>
	/// <param name="viewportChild">The viewport child.</param>
	public bool SetSelectedViewportChild(ScopeViewBase viewportChild)
	{
		// Returns false and raises no event when the child is already selected; null is accepted
		// and clears the selection.
		if (viewportChild == this.cSelectedViewportChild)
		{
			return false;
		}

		this.cSelectedViewportChild = viewportChild;
        this.pRaiseSelectedViewportChildChangedEvent();

		return true;
	}

	/// <summary>
	/// Finds the next child after viewportChild with the same view type in ViewportChildren order,
	/// wrapping to the first such child before it. Example: with children A (scope), B (spectrum)
	/// and C (scope), starting at A gives C and starting at C gives A. If viewportChild is the only
	/// one of its type, the wrap finds itself and null is returned.
	/// </summary>
	private ScopeViewBase pNextAvailableViewportChild(ScopeViewBase viewportChild)
	{
		ScopeViewBase nextViewportChild = null;
		bool found = false;
		foreach (ScopeViewBase viewportChild2 in ViewportChildren)
		{
			if (nextViewportChild == null || found)
			{
				if (viewportChild2.ViewType == viewportChild.ViewType)
				{
					nextViewportChild = viewportChild2;
					if (found)
					{
						break;
					}
				}
			}

			if (viewportChild2 == viewportChild)
			{
				found = true;
			}
		}

		if (nextViewportChild == viewportChild)
		{
			return null; // happens when only one ViewportChild
		}

		return nextViewportChild;
	}

	/// <summary>
	/// Adds the display channel to the last Viewport in the UI
	/// </summary>
	/// <param name="channel">The channel.</param>
	public void AddChannelToViewportChild(int channel)
	{
		// Find suitable ViewportChild to add the channel to
		ScopeViewBase viewportChild = null;
		// Walks same-type children starting at the selected one, accepting the first that has
		// fewer than 8 active channels or already shows this channel; UpdateChannels refreshes the
		// store before counting. The walk ends on acceptance, when the wrap returns to the
		// selected child, or when pNextAvailableViewportChild returns null.
		ScopeViewBase currentPosViewportChild = cSelectedViewportChild;

		while (currentPosViewportChild != null)
		{
			currentPosViewportChild.ViewChannelStore.UpdateChannels(false);
			uint num = currentPosViewportChild.ViewChannelStore.CountActiveChannels();

			if (num < 8u || currentPosViewportChild.ViewChannelStore.IsChannelActive(channel))
			{
				viewportChild = currentPosViewportChild;
				break;
			}
			else
			{
				currentPosViewportChild = pNextAvailableViewportChild(currentPosViewportChild);
				if (currentPosViewportChild == cSelectedViewportChild) // Finished search
				{
					break;
				}
			}
		}

		// No child had room, so a new child of the selected type is created. AddViewport makes it
		// the selected child, which is why cSelectedViewportChild now names the new view. A
		// persistence view gets no new sibling this way, which leaves viewportChild null.
		if (viewportChild == null && cSelectedViewportChild != null && cSelectedViewportChild.ViewType != Velbebex.GarraRio.ViewType.PersistanceView)
		{
			this.AddViewport(cSelectedViewportChild.ViewType, false);  // add based on current view (unless current is persistence view)
			viewportChild = cSelectedViewportChild;
		}

		if (viewportChild != null)
		{
			// A channel id that the store does not know is ignored.
			Channel2 channelInfo = viewportChild.ViewChannelStore.GetChannelById(channel);

			if (channelInfo != null)
			{
				viewportChild.ViewChannelStore.SetChannelActive(channelInfo, true);
			}
		}
	}

	/// <summary>
	/// Updates the viewport content.
	/// </summary>
	/// <param name="channel">The channel.</param>
	public void UpdateViewportsByChannel(int channel)
	{
		// Every child is treated as GraphView2, and a child of another type would throw on the
		// cast. Measurements on the channel are removed only in children whose store knows that
		// channel.
		foreach (ScopeViewBase viewportChild in ViewportChildren)
		{
			viewportChild.ViewChannelStore.UpdateChannels(false);
			Channel2 channelInfo = viewportChild.ViewChannelStore.GetChannelById(channel);

			if (channelInfo != null)
			{
                ((GraphView2)viewportChild).GetMeasurementHost.MeasurementManager.RemoveForChannel(channelInfo);
			}
		}
	}

	/// <summary>
	/// Resets the adornments.
	/// </summary>
	public void ResetAdornments()
	{
		// Applies f() to the data of every child, each cast to GraphView2.
		foreach (ScopeViewBase viewportChild in this.ViewportChildren)
		{
			((GraphView2)viewportChild).GetData().f();
		}
	}

	private void pRaiseSelectedViewportChildChangedEvent()
	{
		if (SelectedViewportChildChanged != null)
		{
			SelectedViewportChildChanged();
		}
	}

	/// <summary>
	/// Iterates over a copy because pRemove takes each child out of cViewportChildren; layout is
	/// suspended so the host lays out once at the end.
	/// </summary>
	private void pRemoveAll()
	{
		this.cViewportsControlReference.SuspendHostLayout();

		List<ScopeViewBase> viewportChildren = new List<ScopeViewBase>(ViewportChildren);
		foreach (ScopeViewBase viewportChild in viewportChildren)
		{
			this.pRemove(viewportChild);
		}

		this.cViewportsControlReference.ResumeHostLayout();
	}
	#endregion
	#endregion
	#region Properties

	/// <summary>
	/// Gets the selected viewport.
	/// </summary>
	public IViewportContainer SelectedViewport
	{
		get { return cSelectedViewport; }
	}

	/// <summary>
	/// Gets the index of the selected viewport.
	/// </summary>
	public int SelectedViewportIndex
	{
		// Gives -1 when no viewport is selected or the selected one is no longer in the list.
		get { return this.cViewportsControlReference.GetViewportList().IndexOf(cSelectedViewport); }
	}

	/// <summary>
	/// Gets the number of viewports.
	/// </summary>
	public int NumViewports
	{
		get { return this.cViewportsControlReference.GetViewportList().Count; }
	}
	#endregion
	#region Manage ViewportChildren		

	/// <summary>
	/// Registers a new child in the shared list, its Enter handler and the data updater before
	/// placing it, so it is tracked even if placement rearranges the grid. A null target lets the
	/// single-argument overload choose. Under automatic layout the grid is re-picked for the new
	/// count and LayoutChanged is raised.
	/// </summary>
	private void pAddViewportChild(ScopeViewBase sender, IViewportContainer target)
	{
		this.cViewportChildren.Add(sender);
		sender.Enter += new EventHandler(this.pViewportChild_Enter);
		cDataResultsList.TrackChild(sender);

		if (target != null)
		{
			target.AddViewportChild(sender);
		}
		else
		{
			this.pAddViewportChild(sender);
		}

		if (cAutomaticLayout)
		{
			this.ArrangeViewports();

			this.pRaiseLayoutChangedEvent();
		}
	}

	/// <summary>
	/// Arranges the viewports.
	/// </summary>
	public void ArrangeViewports()
	{
        // Picks the first of the layout values 0 to 4, in numeric order, whose cell count covers
        // all children, and uses GridSplit9 when none does. The grid is rebuilt only when that
        // cell count differs from the current viewport count; then surplus children are spread
        // into empty viewports.
        int count = this.cViewportChildren.Count;

		int numElements = 0;

		GridLayout gridLayout = GridLayout.GridSplit9;

		for (int i = 0; i < 5; i++)
		{
			numElements = ViewportManager.pGetNumColumnsOfLayout((GridLayout)i);
			if (numElements >= count)
			{
				gridLayout = (GridLayout)i;
				break;
			}
		}

		if (ViewportManager.pGetNumColumnsOfLayout(gridLayout) != this.NumViewports)
		{
			this.pSetLayout(gridLayout);
		}

		this.ArrangeViewportChildren();
	}


	/// <summary>
	/// Indicates whether it is valid to arrange viewports in the current state.
	/// </summary>
	public bool CanArrangeViewports
	{
		get
		{
            // Suggests rearranging when fewer than 4 viewports hold more children than there are
            // viewports, or when several viewports outnumber the children. Example: 2 viewports
            // and 3 children gives true; 4 viewports and 5 children gives false because no more
            // viewports can be added.
            int numViewports = this.cViewportsControlReference.GetViewportList().Count;
            int numViewportChildren = this.cViewportChildren.Count;
            bool hasRoomForMoreViewports = numViewports < 4 && numViewportChildren > numViewports;
            bool hasTooManyViewports = numViewports > 1 && numViewportChildren < numViewports;

			return (hasRoomForMoreViewports || hasTooManyViewports);
		}
	}

	private void pAddViewportChild(ScopeViewBase viewportChild)
	{
		// With automatic layout the child goes to an empty viewport (or the first); otherwise it
		// goes into the selected viewport, which must not be null.
		IViewportContainer viewportTarget = cAutomaticLayout ? this.FindEmptyViewport() : this.SelectedViewport;
		viewportTarget.AddViewportChild(viewportChild);

		if (this.cViewportsControlReference.Visible)
		{
			// Publish is skipped while the panel is hidden.
			cDualCaptureFrameManager.Publish(false);
		}

		this.SetViewportContext(viewportTarget);
	}

	/// <summary>
	/// Removes the specified viewport child.
	/// </summary>
	/// <param name="viewportChild">The viewport child.</param>
	public void RemoveViewportChild2(ScopeViewBase viewportChild)
	{
		// After removal, automatic layout re-picks the grid as the first of the layout values 0 to
		// 4 whose cell count covers the viewports still in use. Example: 4 viewports with one now
		// empty need 3 cells. A single viewport is left alone. The selection-changed event is
		// raised even when the removed child was not selected.
		this.pRemove(viewportChild);

		if (cAutomaticLayout)
		{
			int numberOfViewports = this.NumViewports;
			if (numberOfViewports > 1)
			{
				int newNumberOfViewports = numberOfViewports - this.pNumEmptyViewports();

				GridLayout gridLayout = GridLayout.GridSplit9;
				for (int i = 0; i < 5; i++)
				{
					if (ViewportManager.pGetNumColumnsOfLayout((GridLayout)i) >= newNumberOfViewports)
					{
						gridLayout = (GridLayout)i;
						break;
					}
				}

				this.pSetLayout(gridLayout);
			}
		}

		this.pRaiseSelectedViewportChildChangedEvent();
	}

	/// <summary>
	/// Order matters. The owning viewport is looked up before the child is removed from it, drawing
	/// is turned off before the viewport lets go, and Dispose comes last, after every reference in
	/// this class is dropped. The child must be in a viewport, or viewport is null.
	/// </summary>
	private void pRemove(ScopeViewBase viewportChild)
	{
		this.cViewportChildren.Remove(viewportChild);
		viewportChild.Enter -= new EventHandler(this.pViewportChild_Enter);
		IViewportContainer viewport = this.pGetViewportOfViewportChild(viewportChild);

		viewportChild.EnableDrawUpdate = false;
		viewport.RemoveViewportChild(viewportChild);
		if (viewportChild == cSelectedViewportChild)
		{
			cSelectedViewportChild = null;
		}

		cDataResultsList.UntrackChild(viewportChild);
		viewportChild.Dispose();
	}

	/// <summary>
	/// Gets the viewport children of this ViewportsController.
	/// </summary>
	public IEnumerable<ScopeViewBase> ViewportChildren
	{
		get { return cViewportChildren; }
	}

	/// <summary>
	/// Gets the existing viewport names.
	/// </summary>
	public List<string> ExistingViewPortNames
	{
		// Builds a new list on each call, one entry per child in add order, duplicates included.
		get
		{
			List<string> retlist = new List<string>();
			foreach (ScopeViewBase viewportChild in cViewportChildren)
			{
				retlist.Add(viewportChild.Text);
			}
			return retlist;
		}
	}

	/// <summary>
	/// Linear search over viewports; returns null when no viewport holds the child.
	/// </summary>
	private IViewportContainer pGetViewportOfViewportChild(ScopeViewBase viewportChild)
	{
		foreach (IViewportContainer viewport in this.cViewportsControlReference.GetViewportList())
		{
			if (viewport.ContainsViewportChild(viewportChild))
			{
				return viewport;
			}
		}
		return null;
	}

	/// <summary>
	/// Finds the viewport child.
	/// </summary>
	/// <param name="viewPortName">Name of the view port.</param>
	/// <returns>Returns null if not found</returns>
	public ScopeViewBase FindViewportChild(string viewPortName)
	{
		// Exact, case-sensitive match on Text; the first match in add order wins.
		foreach (ScopeViewBase child in cViewportChildren)
		{
			if (child.Text == viewPortName)
			{
				return child;
			}
		}
		return null;
	}
	#endregion
	#region Child Viewport Layout		

	#region Public layout

	/// <summary>
	/// Gets the number of rows for the layout.
	/// </summary>
	public int NumRows
	{
		get { return this.cNumRows; }
	}

	/// <summary>
	/// Gets the number of columns for the layout.
	/// </summary>
	public int NumColumns
	{
		get { return this.cNumColumns; }
	}

    /// <summary>
    /// Gets the grid layout.
    /// </summary>
    public Velbebex.GarraRio.GridLayout GridLayout
    {
        get 
        {
            // Maps the current rows and columns back to a named layout; any other shape, such as 1
            // row by 2 columns, reports Custom.
            if (cNumRows == 1 && cNumColumns == 1)
            {
                return GridLayout.GridSplit1;
            }

            if (cNumRows == 2 && cNumColumns == 1)
            {
                return GridLayout.GridSplit2;
            }

            if (cNumRows == 3 && cNumColumns == 1)
            {
                return GridLayout.GridSplit3;
            }

            if (cNumRows == 2 && cNumColumns == 2)
            {
                return GridLayout.GridSplit4;
            }

            if (cNumRows == 3 && cNumColumns == 2)
            {
                return GridLayout.GridSplit6;
            }

            if (cNumRows == 3 && cNumColumns == 3)
            {
                return GridLayout.GridSplit9;
            }

            return GridLayout.Custom;
        } 
    }


    /// <summary>
    /// Gets or sets a value indicating whether the viewports are automatically laid out to accomodate adding/removing ViewportChildren.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if [automatic layout]; otherwise, <c>false</c>.
    /// </value>
	public bool IsAutomaticLayout
	{
		get { return this.cAutomaticLayout; }
		set
		{
			// Setting the same value does nothing and raises no event. Switching on arranges at
			// once; switching off leaves the grid as it is.
			if (this.cAutomaticLayout != value)
			{
				this.cAutomaticLayout = value;

				if (this.cAutomaticLayout)
				{
					this.ArrangeViewports();
				}

				this.pRaiseLayoutChangedEvent();
			}
		}
	}

    /// <summary>
    /// Sets the layout to the specified numbers of rows and columns.
    /// </summary>
    /// <param name="numRows">The number of rows.</param>
    /// <param name="numColumns">The number of columns.</param>
    /// <remarks>
    /// The viewports span the display evenly based on the specified number of rows and columns.
    /// </remarks>
	public void SetLayout(int numRows, int numColumns)
	{
		// The grid is set first, then automatic layout is turned off so the explicit choice is not
		// overridden on the next add or remove.
		this.pSetLayout(numRows, numColumns);
		this.IsAutomaticLayout = false;
	}

	/// <summary>
	/// Rebuilds the splitters, fractions and cells for a new shape, then resizes the viewport list.
	/// numRows and numColumns must be at least 1, since a zero would size the position arrays at -1
	/// and throw. Asking for the current shape only raises LayoutChanged.
	/// </summary>
	private void pSetLayout(int numRows, int numColumns)
	{
		if (numRows == this.cNumRows && numColumns == this.cNumColumns)
		{
			this.pRaiseLayoutChangedEvent();
			return;
		}

		if (this.NumViewports == 1)
		{
            // The lone viewport loses its single-viewport flag before the grid changes; the flag
            // is set again at the end if one viewport remains.
            this.cViewportsControlReference.GetViewportList()[0].IsOnlyViewport = false;
		}

		this.cNumRows = numRows;
		this.cNumColumns = numColumns;

		Size minSize = new Size();
		// Example: 2 columns need 2 * 133 + 1 * 3 = 269 pixels, where 3 is the panel's default
		// splitter width.
		minSize.Width = (this.cNumColumns * pMinimumViewportWidth) + ((this.cNumColumns - 1) * cViewportsControlReference.GetDefaultSplitterCount());
		minSize.Height = (this.cNumRows * pMinimumViewportHeight) + ((this.cNumRows - 1) * cViewportsControlReference.GetDefaultSplitterCount());
		viewportsContainerControl.SetMinimumSize(minSize);

		// The ends are edge splitters built with fixed side codes; the inner ones get the default
		// splitter width.
		this.cVerticalSplitters = new IEdge[this.cNumColumns + 1];
		this.cVerticalSplitters[0] = new EdgeSplitter(viewportsContainerControl, 1);
		this.cVerticalSplitters[this.cVerticalSplitters.Length - 1] = new EdgeSplitter(viewportsContainerControl, 2);
		for (int i = 1; i < this.cNumColumns; i++)
		{
			this.cVerticalSplitters[i] = new InnerSplitter(viewportsContainerControl, 1, cViewportsControlReference.GetDefaultSplitterCount());
		}
		this.cVerticalPositions = new decimal[this.cNumColumns - 1];

		this.cHorizontalSplitters = new IEdge[this.cNumRows + 1];
		this.cHorizontalSplitters[0] = new EdgeSplitter(viewportsContainerControl, 3);
		this.cHorizontalSplitters[this.cHorizontalSplitters.Length - 1] = new EdgeSplitter(viewportsContainerControl, 0);
		for (int i = 1; i < this.cNumRows; i++)
		{
            this.cHorizontalSplitters[i] = new InnerSplitter(viewportsContainerControl, 0, cViewportsControlReference.GetDefaultSplitterCount());
		}
		this.cHorizontalPositions = new decimal[this.cNumRows - 1];

		this.cGridCells = new EdgeBounds[this.cNumRows * this.cNumColumns];
		int index = 0;
		for (int row = 0; row < this.cNumRows; row++)
		{
			for (int column = 0; column < this.cNumColumns; column++)
			{
                // Each cell takes its bottom, left, right and top edges in that argument order, so
                // neighbouring cells share the same splitter objects and move together.
                this.cGridCells[index] = new EdgeBounds(this.cHorizontalSplitters[row + 1], cVerticalSplitters[column], cVerticalSplitters[column + 1], cHorizontalSplitters[row]);
				index++;
			}
		}

		// The fractions must be reset before pInvalidateGrid reads them, and the grid must be
		// placed before pUpdateViewportCount triggers the viewports' layout.
		this.pResetGridPositions();
		this.pInvalidateGrid();

		int viewportCount = this.cNumRows * this.cNumColumns;
		this.pUpdateViewportCount(viewportCount);

		if (this.NumViewports == 1)
		{
            this.cViewportsControlReference.GetViewportList()[0].IsOnlyViewport = true;
		}

		this.pRaiseLayoutChangedEvent();
	}

	/// <summary>
	/// Sets the specified grid layout.
	/// </summary>
	/// <param name="gridLayout">The grid layout.</param>
	public void SetLayout(Velbebex.GarraRio.GridLayout gridLayout)
	{
		this.pSetLayout(gridLayout);
		this.IsAutomaticLayout = false;
	}

	private void pSetLayout(Velbebex.GarraRio.GridLayout gridLayout)
	{
		int numRows;
		int numColumns;
		ViewportManager.pGetRowsColumnsForEnum(gridLayout, out numRows, out numColumns);
		this.pSetLayout(numRows, numColumns);
	}

	/// <summary>
	/// Unlisted values leave both outputs at 0; Custom throws because it names no fixed shape.
	/// </summary>
	private static void pGetRowsColumnsForEnum(Velbebex.GarraRio.GridLayout gridLayout, out int numRows, out int numColumns)
	{
		numRows = 0;
		numColumns = 0;
		switch (gridLayout)
		{
			case Velbebex.GarraRio.GridLayout.GridSplit1:
				numRows = 1;
				numColumns = 1;
				break;

			case Velbebex.GarraRio.GridLayout.GridSplit2:
				numRows = 2;
				numColumns = 1;
				break;

			case Velbebex.GarraRio.GridLayout.GridSplit3:
				numRows = 3;
				numColumns = 1;
				break;

			case Velbebex.GarraRio.GridLayout.GridSplit4:
				numRows = 2;
				numColumns = 2;
				break;

			case Velbebex.GarraRio.GridLayout.GridSplit6:
				numRows = 3;
				numColumns = 2;
				break;

			case Velbebex.GarraRio.GridLayout.GridSplit9:
				numRows = 3;
				numColumns = 3;
				break;

			case Velbebex.GarraRio.GridLayout.Custom:
				throw new ArgumentException("The GridLayout.Custom enum cannot be used to directly set the layout. Instead, use SetLayout with the desired number of Rows and Columns.", "gridLayout");
		}
	}

    /// <summary>
    /// Returns rows times columns, which is the cell count and not the column count; for example,
    /// GridSplit6 gives 6. An unlisted value gives 0.
    /// </summary>
    private static int pGetNumColumnsOfLayout(Velbebex.GarraRio.GridLayout gridLayout)
	{
		int numRows;
		int numColumns;
		ViewportManager.pGetRowsColumnsForEnum(gridLayout, out numRows, out numColumns);
		return numRows * numColumns;
	}

	/// <summary>
	/// Resets the gridlines.
	/// </summary>
	public void ResetGridlines()
	{
		// Discards dragged positions, places the splitters evenly again and forces a host layout
		// so the viewports follow.
		this.pResetGridPositions();
		this.pInvalidateGrid();

		this.cViewportsControlReference.PerformHostLayout();
	}

	/// <summary>
	/// Indicates whether it is valid to reset the gridlines in the current state.
	/// </summary>
	public bool CanResetGridlines
	{
		// Gridlines exist only with more than one viewport.
		get { return this.cViewportsControlReference.GetViewportList().Count > 1; }
	}

	#endregion
	#endregion
	#region Methods

	/// <summary>
	/// Moves a viewport child to another viewport.
	/// </summary>
	/// <param name="viewportChild"></param>
	/// <param name="viewportTarget"></param>
	public void MoveViewportChild(ScopeViewBase viewportChild, IViewportContainer viewportTarget)
	{
		// The child must be in some viewport. Moving it to the viewport it already occupies still
		// removes and re-adds it.
		IViewportContainer viewport = this.pGetViewportOfViewportChild(viewportChild);
		viewport.RemoveViewportChild(viewportChild);

		viewportTarget.AddViewportChild(viewportChild);

		this.pRaiseLayoutChangedEvent();
	}

	private void pRaiseLayoutChangedEvent()
	{
		if (LayoutChanged != null)
		{
			LayoutChanged();
		}
	}

	/// <summary>
	/// Moves a viewport child to another viewport.
	/// </summary>
	/// <param name="viewportChild"></param>
	/// <param name="viewportIndex"></param>
	public void MoveViewportChild(ScopeViewBase viewportChild, int viewportIndex)
	{
		// An index outside the viewport list throws from the list indexer.
		this.MoveViewportChild(viewportChild, this.cViewportsControlReference.GetViewportList()[viewportIndex]);
	}

	/// <summary>
	/// Moves viewport child to next viewport
	/// </summary>
	/// <param name="viewportChild">The Viewport Child.</param>
	public void MoveViewportChildNext(ScopeViewBase viewportChild)
	{
		// Next and previous are relative to the selected viewport, not to the viewport that holds
		// the child; with no selection the index is -1, so Next targets viewport 0.
		this.MoveViewportChild(viewportChild, this.SelectedViewportIndex + 1);
	}

	/// <summary>
	/// Moves viewport child to previous viewport
	/// </summary>
	/// <param name="viewportChild">The Viewport Child.</param>
	public void MoveViewportChildPrevious(ScopeViewBase viewportChild)
	{
		this.MoveViewportChild(viewportChild, this.SelectedViewportIndex - 1);
	}

	private void SetViewportContext(IViewportContainer target)
	{
		// Null and the already-selected viewport are ignored, so context is never unset without a
		// replacement.
		if (target != null && !Object.ReferenceEquals(target, this.cSelectedViewport))
		{
			if (this.cSelectedViewport != null)
			{
				this.cSelectedViewport.UnsetContext();
			}
			this.cSelectedViewport = target;
			target.SetContext();
		}
	}

	/// <summary>
	/// Gets the properties updater.
	/// </summary>
	public IPropertiesUpdater PropertiesUpdater
	{
		get { return cPropertiesUpdater; }
	}

    /// <summary>
    /// Gets the type of the capture window.
    /// </summary>
    public Velbebex.GarraRio.Gui.CaptureWindowType GetCaptureWindowType()
    {
        return cCaptureWindowType;
    }

	/// <summary>
	/// Receives the specified information.
	/// </summary>
	/// <param name="info">The information.</param>
	/// <param name="parentFrame">The parent frame.</param>
	public void ReceiveData(AcquisitionState info, BufferSynchroniser.SyncNode parentFrame)
	{
		// The updater gets every acquisition state, even while the grid is hidden. Graphs are
		// refreshed only when the panel is visible or AppHost.b() returns true, and they are
		// refreshed from a copy of the child list.
		this.cPropertiesUpdater.a(info);

		if (this.cViewportsControlReference.Visible || AppHost.b())
		{
			List<ScopeViewBase> list = new List<ScopeViewBase>(this.cViewportChildren);
			cDataResultsList.RefreshGraphs(info, list, parentFrame);
		}
	}

	/// <summary> Draws the views of the current buffer before returning, for a picture or print </summary>
	public void DrawNow()
	{
		cDataResultsList.DrawNow();
	}

	/// <summary>
	/// Sets the context.
	/// </summary>
	/// <param name="target">The target.</param>
	public void SelectViewport(IViewportContainer target)
	{
		// Compared against the current selection so that a repeated selection does not reset the
		// selected child; the target's selected child becomes the manager's selected child.
		if (target != this.SelectedViewport)
		{
			this.SetViewportContext(target);

			this.SetSelectedViewportChild(target.GetSelectedViewportChild());
		}
	}

    /// <summary>
    /// Builds "prefix N", where the prefix depends on the view type (unlisted types use the scope
    /// prefix) and N is one more than the largest number parsed from existing names with that
    /// prefix, and at least 1.
    /// </summary>
    private string CreateUniqueViewportChildName(ViewType viewType)
    {
        string retStr;                      
 
        switch (viewType )
        {
            case Velbebex.GarraRio.ViewType.ScopeView:
            default:
                retStr = Velbebex.GarraRio.Properties.Resources.sv();
                break;
            case Velbebex.GarraRio.ViewType.SpectrumView:
                retStr = Velbebex.GarraRio.Properties.Resources.sx();
                break;
            case Velbebex.GarraRio.ViewType.PersistanceView:
                retStr = Velbebex.GarraRio.Properties.Resources.st();
                break;
            case Velbebex.GarraRio.ViewType.XY:
                retStr = Velbebex.GarraRio.Properties.Resources.sA();
                break;
            case Velbebex.GarraRio.ViewType.WebBrowser:
                retStr = "web";
                break;

        }

        // find the largest number used so far
        int currentLargestNumber = 1;

        foreach (ScopeViewBase existingViewPort in this.ViewportChildren)
        {
            String currentName = existingViewPort.Text;
            if (currentName.StartsWith(retStr))
            {
                int i;
                // TrimStart strips leading characters found in the prefix, leaving " 3" from "web
                // 3", which TryParse accepts despite the leading space. Example: existing names
                // "web 1" and "web 3" give max(2, 4) = 4, so the new name is "web 4".
                if (Int32.TryParse(existingViewPort.Text.TrimStart(retStr.ToCharArray()), out i))
                {
                    currentLargestNumber = Math.Max(i + 1, currentLargestNumber);
                }
            }
        }

        return ( string.Format(CultureInfo.CurrentCulture, "{0} {1}", retStr, currentLargestNumber) );
    }

	/// <summary>
	/// Adds a new ViewportChild with the specified viewType.
	/// </summary>
	/// <param name="viewType">Type of the view.</param>
    /// <param name="showInUI">is the new viewPort shown in the grid, or not</param>
	public void AddViewport(Velbebex.GarraRio.ViewType viewType, bool showInUI)
	{
		ScopeViewBase viewportChild = viewportContainer.CreateViewportChild(viewType, this, this.CreateUniqueViewportChildName(viewType), showInUI);
        this.pAddViewportChild(viewportChild, null);
		// Mono moves no focus into the new view, so its Enter never selects it and its viewport.
		this.SetViewportContext(this.pGetViewportOfViewportChild(viewportChild));
		// Selecting the new child last makes it cSelectedViewportChild, which
		// AddChannelToViewportChild relies on right after calling this method.
		this.SetSelectedViewportChild(viewportChild);
	}

	#endregion
	#endregion
}
