/*
 * Grid of viewports whose layout is set by rows and columns or by a GridLayout, optionally
 * automatic. Children move between viewports by target container, by index or to the next or
 * previous one, and can be found by name or selected. The Can properties pair with the reset and
 * arrange commands.
 */
using System.Collections.Generic;
using Velbebex.GarraRio;

internal interface IViewportGrid
{
	void SetLayout(int numRows, int numColumns);

	void SetLayout(GridLayout gridLayout);

	int NumRows { get; }

	int NumColumns { get; }

	GridLayout GridLayout { get; }

	bool IsAutomaticLayout { get; set; }

	List<string> ExistingViewPortNames { get; }

	void MoveViewportChild(ScopeViewBase viewportChild, IViewportContainer viewport);

	/// <summary>
	/// Same move as the container overload, with the destination given by its viewport index
	/// instead.
	/// </summary>
	void MoveViewportChild(ScopeViewBase viewportChild, int viewportIndex);

	void MoveViewportChildNext(ScopeViewBase viewportChild);

	void MoveViewportChildPrevious(ScopeViewBase viewportChild);

	IEnumerable<ScopeViewBase> ViewportChildren { get; }

	ScopeViewBase FindViewportChild(string viewPortName);

	void ResetGridlines();

	bool CanResetGridlines { get; }

	void ArrangeViewportChildren();

	bool CanArrangeViewportChildren { get; }

	void ArrangeViewports();

	bool CanArrangeViewports { get; }

	int NumViewports { get; }

	int SelectedViewportIndex { get; }

	IViewportContainer SelectedViewport { get; }

	/// <summary>
	/// The bool result tells the caller whether the child was selected.
	/// </summary>
	bool SetSelectedViewportChild(ScopeViewBase child);

	void AddChannelToViewportChild(int channel);

	void UpdateViewportsByChannel(int channelIndex);

	void ResetAdornments();

	ScopeViewBase GetValidViewportChild();
}
