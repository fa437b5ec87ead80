/*
 * Positions an axis label by letting the axis direction call back into the matching handler, which
 * centres the label on its location plus the stored X or Y offset.
 */
using System.Drawing;

internal class LabelPositioner : IOffsetHandler
{
    AxisDirection _direction;
    PointF _labelPositionOffset;
    AxisLabel _label;

    public LabelPositioner(AxisDirection direction, PointF labelPositionOffset)
    {
        _direction = direction;
        _labelPositionOffset = labelPositionOffset;
    }

    public void SetItem(AxisLabel label)
    {
        _label = label;
        _direction.DispatchTo(this);
    }

    void IOffsetHandler.HandleHorizontal()
    {
        // Example: offset X 10, Location 50 and Length 20 give 10 + 50 - 10 = 50.
        float centreX = _labelPositionOffset.X + _label.Location - _label.Length / 2f;
        _label.SetVerticalPos(centreX);
    }

    void IOffsetHandler.HandleVertical()
    {
        float centreY = _labelPositionOffset.Y + _label.Location - _label.Length / 2f;
        _label.SetVerticalPos(centreY);
    }
}
