using System.Collections;
using System.Drawing;

/// <summary>
/// Draws things in an IList.
/// </summary>
internal partial class ItemPainter : IOffsetHandler
{
    /// <summary>
    /// Sets the colour to draw.
    /// </summary>
    public void SetFillColor(Color color)
    {
        this.color = color;
    }


    /// <summary>
    /// Sets the line style.
    /// </summary>
    public void SetLineStyle(LineStyle lineStyle)
    {
        this.lineStyle = lineStyle;
    }


    /// <summary>
    /// Draws everything in a list in a certain location and direction.
    /// </summary>
    /// <param name="list">The items to draw.</param>
    /// <param name="bounds">The area to draw in.</param>
    /// <param name="direction">Stacking direction.</param>
    /// <param name="renderer">Draws after the items, if given.</param>
    public void DrawItems(IList list, RectangleF bounds, Orientation direction, Renderer renderer)
    {
        if (list == null)
        {
            return;
        }

        this.bounds = bounds;

        using (Brush brush = new SolidBrush(color))
        {
            // The brush is only valid inside this block; it is disposed once drawing ends.
            this.brush = brush;

            foreach (IAnnotation drawMe in list)
            {
                // Null and hidden items are skipped, and the list itself being null draws nothing.
                if (drawMe != null && !drawMe.IsHidden)
                {
                    this.drawable = drawMe;
                    direction.DispatchTo(this);
                }
            }

            if (renderer != null)
            {
                // The renderer runs after the items, so it draws on top of them.
                renderer.Draw(this);
            }
        }
    }


    /// <summary>
    /// Draws stuff in a horizontal line.
    /// </summary>
    void IOffsetHandler.HandleHorizontal()
    {
        UsingBounds();
    }


    /// <summary>
    /// Draws stuff in a vertical line.
    /// </summary>
    void IOffsetHandler.HandleVertical()
    {
        UsingMinY();
    }


    public void DrawItem(IAnnotation item)
    {
        drawable = item;
        UsingMinY();
    }


    public void DrawItemAt(IAnnotation item, float position)
    {
        drawable = item;
        DrawAt(position);
    }


    private void UsingBounds()
    {
        // Horizontal stacking draws every item at the top of the bounds.
        drawable.Draw(bounds.Top, graphics, brush, font);
    }


    private void DrawAt(float position)
    {
        drawable.Draw(position, graphics, brush, font);
    }
}
