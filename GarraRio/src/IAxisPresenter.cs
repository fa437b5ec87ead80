using System.Drawing;

/// <summary>
/// An axis that lays its labels out in two passes: measure against the graph size, then arrange
/// from the graph origin.
/// </summary>
internal interface IAxisPresenter
{
	void Measure(SizeF graphSize, float extraSpaceForVisibilityTagOnLeft);

	void Arrange(PointF graphOrigin, SizeF graphSize);
}
