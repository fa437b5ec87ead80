using System.Drawing;

/// <summary>
/// Places the anchor of an annotation along the orientation it is given.
/// </summary>
internal partial class ItemRenderer : IOffsetHandler
{
    public ItemRenderer(Orientation direction, PointF labelPositionOffset)
    {
        this.direction = direction;
        this.labelPositionOffset = labelPositionOffset;
    }


    /// <summary>
    /// Positions the anchor of an annotation.
    /// </summary>
    public void Render(IAnnotation label)
    {
        // The label is held in a field because the dispatch calls back with no arguments.
        state = label;
        direction.DispatchTo(this);
    }

    void IOffsetHandler.HandleHorizontal()
    {
        // The anchor's centre is put at the far edge: offset plus width, less half the anchor.
        float x = labelPositionOffset.X + state.Width - state.AnchorSize / 2;
        state.AnchorX = x;
    }

    void IOffsetHandler.HandleVertical()
    {
        float y = labelPositionOffset.Y + state.Height - state.AnchorSize / 2;
        state.AnchorY = y;
    }
}
