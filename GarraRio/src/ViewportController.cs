/*
 * Turns mouse, keyboard and drag-and-drop events from a tabbed viewport host into actions on that
 * host and on a shared viewport grid. A single left press over a view arms a small drag box, and
 * moving outside that box starts a move drag. Dropping a view that belongs to another viewport
 * hands it to the grid. Dragging one of this viewport's own views over its tabs reorders them, and
 * a timer keeps shifting tabs left while the pointer stays near the left edge. Context and
 * single-viewport flags control border painting and maximizing, and entered and child-moved events
 * go out to subscribers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

internal class ViewportController : IViewportContainer
{
	private readonly int id;

	/// <summary>
	/// Counter shared by all instances; each constructor takes the next value, which RaiseEntered
	/// writes to the log to tell viewports apart.
	/// </summary>
	private static int nextId;

	private readonly TabViewportHost host;

	private readonly IViewportGrid viewportGrid;

	private readonly Timer scrollTimer;

	private readonly FileDropHandler fileDropHandler;

	/// <summary>
	/// Rectangle.Empty means no drag is armed; otherwise it is a box of the system drag size
	/// centered on the press point.
	/// </summary>
	private Rectangle dragBox;

	private ScopeViewBase dragChild;

	private bool isOnlyViewport;

	private bool hasContext;

	private ValueChangedHandler<TabViewportHost> entered;

	private TypedEventHandler<TabViewportHost, ScopeViewBase> childMoved;

	public ViewportController(TabViewportHost gui, IViewportGrid viewportGrid, FileDropHandler fileDragDropHandler)
	{
		this.id = ViewportController.nextId++;
		this.host = gui;
		this.viewportGrid = viewportGrid;
		this.fileDropHandler = fileDragDropHandler;
		this.scrollTimer = new Timer();
		this.scrollTimer.Tick += new EventHandler(this.OnScrollTimerTick);
		// On each 350 ms tick the tab under the pointer may move one place left.
		this.scrollTimer.Interval = 350;
		this.dragBox = Rectangle.Empty;
		this.isOnlyViewport = false;
	}

	/// <summary>
	/// Over a tab other than the first with X below 10, that tab moves one place left: index 3
	/// moves to 2 and the timer keeps running, but index 1 moving to 0 stops it, since no tab is
	/// left of it. Any other pointer position stops the timer.
	/// </summary>
	private void OnScrollTimerTick(object sender, EventArgs e)
	{
		Point mousePosition = this.host.GetMouseClientPosition();
		Rectangle[] tabRectangles = this.host.GetTabRectangles();
		bool keepScrolling = false;
		for (int index = 0; index < tabRectangles.Length; index++)
		{
			if (tabRectangles[index].Contains(mousePosition) && index > 0 && mousePosition.X < 10)
			{
				this.host.MoveTab(index, index - 1);
				keepScrolling = (index > 1);
			}
		}
		if (!keepScrolling)
		{
			this.scrollTimer.Stop();
		}
	}

	public void ShowContextMenu(MouseEventArgs e)
	{
		if ((e.Button & MouseButtons.Right) == MouseButtons.Right)
		{
			Point point = new Point(e.X, e.Y);
			this.host.ShowContextMenuAt(point);
		}
	}

	public void HandleMouseDown(MouseEventArgs e)
	{
		Point point = new Point(e.X, e.Y);
		if ((e.Button & MouseButtons.Right) == MouseButtons.Right)
		{
			// The view under the pointer is selected first, so the menu acts on it.
			ScopeViewBase child = this.host.GetChildAt(point);
			this.host.SelectChild(child);
			this.host.ShowContextMenu(point);
			return;
		}
		// Only single left clicks arm or clear the drag box; a double click leaves it as it was.
		if ((e.Button & MouseButtons.Left) == MouseButtons.Left && e.Clicks == 1)
		{
			this.dragChild = this.host.GetChildAt(point);
			if (this.dragChild != null)
			{
				Size dragSize = SystemInformation.DragSize;
				// Example: with a 4x4 drag size, a press at (100,50) gives a box at (98,48), so
				// small jitter inside it never starts a drag.
				Point origin = new Point(e.X - dragSize.Width / 2, e.Y - dragSize.Height / 2);
				this.dragBox = new Rectangle(origin, dragSize);
				return;
			}
			this.dragBox = Rectangle.Empty;
		}
	}

	public void StartDrag(MouseEventArgs e)
	{
		// The drag starts once per press, because dragChild and dragBox are cleared first; later
		// moves do nothing until HandleMouseDown arms it again.
		if ((e.Button & MouseButtons.Left) == MouseButtons.Left && this.dragBox != Rectangle.Empty && !this.dragBox.Contains(e.X, e.Y))
		{
			ScopeViewBase child = this.dragChild;
			this.dragChild = null;
			this.dragBox = Rectangle.Empty;
			this.host.StartDrag(child, DragDropEffects.Move);
		}
	}

	public void HandleMouseUp(MouseEventArgs e)
	{
		ScopeViewBase child = this.host.GetChildAt(new Point(e.X, e.Y));
		this.viewportGrid.SetSelectedViewportChild(child);
	}

	public void HandleKeyDown(KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Apps)
		{
			this.host.ShowContextMenu(Point.Empty);
		}
	}

	public void HandleDragEnter(DragEventArgs e)
	{
		this.fileDropHandler.UpdateDragEffect(e);
	}

	public void HandleDragDrop(DragEventArgs e)
	{
		// File drops take precedence. A view is taken only if the file handler did not handle the
		// drop and the data holds a GraphView2 dropped with Move.
		bool handled = this.fileDropHandler.HandleDragDrop(e);
		if (!handled && e.Data.GetDataPresent(typeof(GraphView2)) && e.Effect == DragDropEffects.Move)
		{
			ScopeViewBase child = (ScopeViewBase)e.Data.GetData(typeof(GraphView2));
			// A view dropped on its own viewport is ignored here; reordering happens in
			// HandleDragOver.
			if (!this.ContainsViewportChild(child))
			{
				this.viewportGrid.MoveViewportChild(child, this);
				this.host.SelectChild(child);
			}
		}
	}

	public void HandleDragOver(DragEventArgs e)
	{
		bool canDropFile = this.fileDropHandler.CanDrop(e);
		if (!canDropFile)
		{
			bool canDropFileAgain = this.fileDropHandler.CanDrop(e);
			if (!canDropFileAgain)
			{
				// Refuse data that is not a view, and drags that don't allow Move.
				if (!e.Data.GetDataPresent(typeof(GraphView2)) || (e.AllowedEffect & DragDropEffects.Move) != DragDropEffects.Move)
				{
					e.Effect = DragDropEffects.None;
					return;
				}
				ScopeViewBase child = (ScopeViewBase)e.Data.GetData(typeof(GraphView2));
				// A view from another viewport is accepted as Move without checking tabs; only
				// this viewport's own views reorder them.
				if (this.ContainsViewportChild(child))
				{
					bool moved = false;
					Rectangle[] tabRectangles = this.host.GetTabRectangles();
					for (int index = 0; index < tabRectangles.Length; index++)
					{
						// Drag event coordinates are screen-based, so they are converted before
						// testing against the tab rectangles.
						Point clientPoint = this.host.ToClientPoint(new Point(e.X, e.Y));
						if (tabRectangles[index].Contains(clientPoint))
						{
							if (index > 0 && clientPoint.X < 10)
							{
								// Near the left edge the timer takes over shifting the tab.
								this.scrollTimer.Start();
								e.Effect = DragDropEffects.Move;
								return;
							}
							bool inLeftHalf = clientPoint.X < tabRectangles[index].Left + tabRectangles[index].Width / 2;
							int currentIndex = this.host.GetTabIndex(child);
							// Example: a dragged tab at index 2 over the left half of tab 3 is
							// already in place, so nothing moves; over the right half it moves to
							// index 3.
							if (currentIndex == index || (inLeftHalf && currentIndex == index - 1) || (!inLeftHalf && currentIndex == index + 1))
							{
								e.Effect = DragDropEffects.Move;
								return;
							}
							this.host.MoveTab(currentIndex, index);
							moved = true;
							break;
						}
					}
					// A pointer over no tab refuses the drop.
					if (!moved)
					{
						e.Effect = DragDropEffects.None;
						return;
					}
				}
				e.Effect = DragDropEffects.Move;
			}
		}
	}

	public void SetContext()
	{
		this.hasContext = true;
		// Repaint so the border drawn by AddChild follows the flag.
		this.host.Refresh();
	}

	public void UnsetContext()
	{
		this.hasContext = false;
		this.host.Refresh();
	}

	public void SelectViewportChild(ScopeViewBase viewportChild)
	{
		this.host.SelectChild(viewportChild);
	}

	public bool IsOnlyViewport
	{
		// Write-only; setting the same value again skips the host call.
		set
		{
			if (this.isOnlyViewport != value)
			{
				this.isOnlyViewport = value;
				this.host.SetChildMaximized(this.isOnlyViewport);
			}
		}
	}

	public int ViewportChildCount
	{
		get
		{
			return this.host.ViewportChildCount;
		}
	}

	public IEnumerable<ScopeViewBase> ViewportChildren
	{
		get
		{
			return this.host.ListChildren();
		}
	}

	public IEnumerable<ScopeViewBase> ViewportChildrenOrdered
	{
		get
		{
			return this.host.EnumerateChildren();
		}
	}

	public ScopeViewBase GetSelectedViewportChild()
	{
		return this.host.GetSelectedViewportChild();
	}

	public bool ContainsViewportChild(ScopeViewBase viewportChild)
	{
		// Linear scan comparing with Equals; an empty host gives false.
		foreach (ScopeViewBase current in this.host.ListChildren())
		{
			if (current.Equals(viewportChild))
			{
				return true;
			}
		}
		return false;
	}

	public void AddChild(object child)
	{
		// Paints rather than adding: the background always, and the border only while context is
		// set.
		this.host.PaintBackground(child);
		if (this.hasContext)
		{
			this.host.PaintBorder(child);
		}
	}

	/// <summary>
	/// A single view in the only viewport fills it without a tab; any other change brings the
	/// views back onto tabs first.
	/// </summary>
	public void AddViewportChild(ScopeViewBase viewportChild)
	{
		this.host.SetChildMaximized(false);
		this.host.AddChild(viewportChild);
		this.host.SetChildMaximized(this.isOnlyViewport);
	}

	public void RemoveViewportChild(ScopeViewBase viewportChild)
	{
		this.host.SetChildMaximized(false);
		this.host.RemoveChild(viewportChild);
		this.host.SetChildMaximized(this.isOnlyViewport);
	}

	public void AddViewportHandler(ValueChangedHandler<TabViewportHost> handler)
	{
		this.entered += handler;
	}

	public void RemoveViewportHandler(ValueChangedHandler<TabViewportHost> handler)
	{
		this.entered -= handler;
	}

	public void AddChildHandler(TypedEventHandler<TabViewportHost, ScopeViewBase> handler)
	{
		this.childMoved += handler;
	}

	public void RemoveChildHandler(TypedEventHandler<TabViewportHost, ScopeViewBase> handler)
	{
		this.childMoved -= handler;
	}

	public void RaiseEntered()
	{
		Log.Write(System.Diagnostics.TraceLevel.Info, string.Format("Viewport entered (id: {0})", this.id), "UI");
		// The null check covers the case with no subscribers; handlers receive this host.
		if (this.entered != null)
		{
			this.entered(this.host);
		}
	}

	public void RaiseChildMoved(TabViewportHost sourceHost, ScopeViewBase child)
	{
		// Passes on the source host given by the caller, not this controller's host.
		if (this.childMoved != null)
		{
			this.childMoved(sourceHost, child);
		}
	}
}
