using System.Drawing;

/// <summary>
/// LayoutSide's side, its slots in the slot layout and the boxes of its axis columns.
/// </summary>
internal partial class LayoutSide
{
    private readonly AxisSide side;

    /// <summary>
    /// Labels are justified towards the plot: right on the left side, left on the right side.
    /// </summary>
    private TextStyle Justification()
    {
        return side == AxisSide.Left ? TextStyle.Right : TextStyle.Left;
    }

    private LayoutElement[] SideSlots()
    {
        return side == AxisSide.Left ? Slots().LeftSlots() : Slots().RightSlots();
    }

    /// <summary>
    /// The right edge of the left side's columns; -1 when none is filled.
    /// </summary>
    public float RightEdge()
    {
        return AnyFilled() ? Slots().LeftEnd() : -1f;
    }

    /// <summary>
    /// The left edge of the right side's columns; -1 when none is filled.
    /// </summary>
    public float LeftEdge()
    {
        return AnyFilled() ? Slots().RightStart() : -1f;
    }

    /// <summary>
    /// Columns run down between the margins; left columns lie from the graph's left edge by
    /// their offset, right columns from its right edge. Empty slots get an empty box.
    /// </summary>
    private RectangleF[] ComputeBounds(LayoutElement[] elements)
    {
        RectangleF[] result = new RectangleF[elements.Length];
        float top = margins.LeftMargin() + margins.TopMargin();
        float height = margins.RightMargin() - top - margins.BottomMargin();

        for (int index = 0; index < elements.Length; index++)
        {
            LayoutElement element = elements[index];
            if (element.IsFilled())
            {
                float x = side == AxisSide.Left ? element.Offset() : Slots().TotalLength() - element.Offset() - element.Size();
                result[index] = new RectangleF(x, top, element.Size(), height);
            }
        }

        return result;
    }
}
