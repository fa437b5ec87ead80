/*
 * Builds the viewport grid, drags its inner splitters and tears it down. The constructor stores
 * its collaborators, starts in automatic 1x1 layout and registers with the dispatcher, and Dispose
 * undoes that registration. Dragging shares two fields. cCurrentSplitter above zero marks a
 * captured splitter, and cDragOrientation picks the splitter array and mouse axis. The mouse
 * handler calls ContinueSplitterDrag on each move and EndSplitterDrag once on release, which
 * raises LayoutChanged and clears the drag state.
 */
using System.Collections.Generic;
using System.Windows.Forms;

internal sealed partial class ViewportManager : ILayoutInfo
{
	private readonly IPropertiesUpdater cPropertiesUpdater;
	/// <summary>
	/// A value of 1 drags a vertical splitter along X; any other value drags a horizontal one along
	/// Y.
	/// </summary>
	private int cDragOrientation;

	public event MethodInvoker SelectedViewportChildChanged;

	public event MethodInvoker LayoutChanged;

	/// <summary>
	/// The grid starts as one viewport in automatic layout and takes each publication of the
	/// dispatcher.
	/// </summary>
	public ViewportManager(ViewportPanel viewportsControl, IClientSized container, IViewportChildFactory factory, ViewUpdater updater, DataDispatcher dispatcher, Velbebex.GarraRio.Gui.CaptureWindowType windowType, DataSource dataSource, IPropertiesUpdater propertiesUpdater)
	{
		this.cViewportsControlReference = viewportsControl;
		this.viewportsContainerControl = container;
		this.viewportContainer = factory;
		this.cDataResultsList = updater;
		this.cDualCaptureFrameManager = dispatcher;
		this.cCaptureWindowType = windowType;
		this.cDataSource = dataSource;
		this.cPropertiesUpdater = propertiesUpdater;
		this.cViewportChildren = new List<ScopeViewBase>();
		this.cAutomaticLayout = true;
		// The layout exists before this manager is registered as a receiver.
		this.pSetLayout(1, 1);
		dispatcher.AddReceiver(this);
	}

	/// <summary>
	/// Drags the captured splitter, or shows the splitter cursor over an inner splitter.
	/// </summary>
	public void ContinueSplitterDrag(MouseEventArgs e, bool capture)
	{
		// Index 0 is never dragged, so zero also means no drag is under way.
		if (capture && this.cCurrentSplitter > 0)
		{
			IEdge[] splitters = this.cDragOrientation == 1 ? this.cVerticalSplitters : this.cHorizontalSplitters;
			((InnerSplitter)splitters[this.cCurrentSplitter]).a(this.cDragOrientation == 1 ? e.X : e.Y);
			// Positions are recomputed and the host laid out on every move, so panes follow the
			// mouse live.
			this.pUpdatePositions();
			this.cViewportsControlReference.PerformHostLayout();
			return;
		}

		Cursor cursor = Cursors.Default;
		// Both loops skip the first and last entries, so only inner splitters change the cursor.
		// Where both kinds contain the point, the later horizontal check wins.
		for (int i = 1; i < this.cVerticalSplitters.Length - 1; i++)
		{
			if (((InnerSplitter)this.cVerticalSplitters[i]).a().Contains(e.Location))
			{
				cursor = Cursors.VSplit;
			}
		}
		for (int i = 1; i < this.cHorizontalSplitters.Length - 1; i++)
		{
			if (((InnerSplitter)this.cHorizontalSplitters[i]).a().Contains(e.Location))
			{
				cursor = Cursors.HSplit;
			}
		}
		this.cViewportsControlReference.SetCursor(cursor);
	}

	public void EndSplitterDrag(MouseEventArgs e, bool capture)
	{
		if (capture && this.cCurrentSplitter > 0)
		{
			// The final position is applied before LayoutChanged fires, and it fires only once, at
			// release.
			this.ContinueSplitterDrag(e, true);
			this.pRaiseLayoutChangedEvent();
		}
		// The drag state is cleared even when no drag was captured.
		this.cCurrentSplitter = 0;
		this.ClearCursor();
	}

	public void Dispose()
	{
		if (!this.cDisposed)
		{
			this.cDisposed = true;
			// The second and later Dispose calls do nothing. The receiver is removed before the
			// children are.
			this.cDualCaptureFrameManager.RemoveReceiver(this);
			this.pRemoveAll();
			this.cDataResultsList.Dispose();
		}
	}
}
