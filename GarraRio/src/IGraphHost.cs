/*
 * Services a graph offers its drawn items: axis transforms, inner plotting area, label formatter,
 * sprite store, axis set and layout, and update requests that can be suppressed.
 */
using System.Drawing;

internal interface IGraphHost
{
	void RequestDisplayUpdate();

	AxisTransform2 GetPointTransformFor(Series axisData);

	AxisTransform2 GetHorizontalTransform();

	Rectangle InnerArea { get; }

	AxisLabelFormatter Formatter { get; }

	IGraphicsHost SpriteStore { get; }

	AxisSet AxisSet { get; }

	AxisLayout AxisLayout { get; }

	void SuppressUpdates(bool suppress);

	bool IsVerticalAxisVisible(Series axisData);
}
