/*
 * Container of viewport children that adds, removes and finds them, counts and lists them plain or
 * ordered, selects one, and sets or unsets its context. IsOnlyViewport is write-only.
 */
using System.Collections.Generic;

internal interface IViewportContainer
{
	void AddViewportChild(ScopeViewBase viewportChild);

	void RemoveViewportChild(ScopeViewBase viewportChild);

	bool ContainsViewportChild(ScopeViewBase viewportChild);

	bool IsOnlyViewport { set; }

	int ViewportChildCount { get; }

	IEnumerable<ScopeViewBase> ViewportChildren { get; }

	IEnumerable<ScopeViewBase> ViewportChildrenOrdered { get; }

	ScopeViewBase GetSelectedViewportChild();

	void SetContext();

	void UnsetContext();

	void SelectViewportChild(ScopeViewBase viewportChild);
}
