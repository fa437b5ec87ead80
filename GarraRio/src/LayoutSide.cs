internal partial class LayoutSide
{
    private SideMargins margins;

    private AxisLayout axisLayout;

    /// <summary>
    /// Maps axis ids to series. AxisAt, SetSlotOffset and SetSlotZoom index it with a slot's first
    /// id, so a missing id throws KeyNotFoundException.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<System.Guid, Series> axisTable;

    private readonly bool allowAdjustments;

    /// <summary>
    /// Filled together with slots by RefreshBounds, so index i of one matches index i of the other.
    /// Both stay null until the first refresh; FindView, SlotBounds and SlotAt handle that case.
    /// </summary>
    private System.Drawing.RectangleF[] bounds;

    private LayoutElement[] slots;

    internal LayoutSide(AxisSide side, AxisLayout axisLayout, System.Collections.Generic.Dictionary<System.Guid, Series> axisTable, bool allowAdjustments)
    {
        this.side = side;
        this.axisLayout = axisLayout;
        this.axisTable = axisTable;
        this.allowAdjustments = allowAdjustments;

        // The side must be assigned before this line, since the margins are built from it.
        margins = new SideMargins(this.side, Justification());
    }

    [System.Runtime.CompilerServices.SpecialName]
    private SlotLayout Slots()
    {
        return axisLayout.Slots();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool AllowAdjustments()
    {
        return allowAdjustments;
    }

    /// <summary>
    /// Null slots are skipped. Example: with slots 0 and 2 filled the result is 2; with none filled
    /// it is -1.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public int LastFilledSlot()
    {
        int last = -1;
        LayoutElement[] elements = SideSlots();

        for (int index = 0; index < elements.Length; index++)
        {
            LayoutElement element = elements[index];

            if (element != null && element.IsFilled())
            {
                last = index;
            }
        }

        return last;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public AxisSide Side()
    {
        return side;
    }

    /// <summary>
    /// An empty slot array counts as all filled.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public bool AllSlotsFilled()
    {
        LayoutElement[] elements = SideSlots();
        bool filled = true;

        foreach (LayoutElement element in elements)
        {
            filled &= element.IsFilled();
        }

        return filled;
    }

    private bool AnyFilled()
    {
        LayoutElement[] elements = SideSlots();

        foreach (LayoutElement element in elements)
        {
            if (element.IsFilled())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The first bound containing the point wins, and the series of that slot's first axis id is
    /// returned; it returns null when no bound contains the point.
    /// </summary>
    internal Series AxisAt(System.Drawing.Point point)
    {
        for (int index = 0; index < bounds.Length; index++)
        {
            if (bounds[index].Contains(point))
            {
                LayoutElement element = slots[index];

                return axisTable[element.AxisIds()[0]];
            }
        }

        return null;
    }

    /// <summary>
    /// Same hit test as AxisAt with float coordinates, returning the slot index, or -1 when nothing
    /// is hit.
    /// </summary>
    public int SlotIndexAt(System.Drawing.PointF point)
    {
        for (int index = 0; index < bounds.Length; index++)
        {
            if (bounds[index].Contains(point))
            {
                return index;
            }
        }

        return -1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.IList AxisItems()
    {
        return null;
    }

    /// <summary>
    /// Reads the current slot array rather than the cached slots, then sets the offset on the axis
    /// view of the renderer for the slot's first axis.
    /// </summary>
    public void SetSlotOffset(int index, double offset, AxisSet axes)
    {
        LayoutElement[] elements = SideSlots();
        LayoutElement element = elements[index];
        AxisPresenter renderer = axes.FindRenderer(axisTable[element.AxisIds()[0]]);
        renderer.AxisView.Offset = offset;
    }

    /// <summary>
    /// Same lookup as SetSlotOffset, but sets the zoom instead.
    /// </summary>
    public void SetSlotZoom(int index, double zoom, AxisSet axes)
    {
        LayoutElement[] elements = SideSlots();
        LayoutElement element = elements[index];
        AxisPresenter renderer = axes.FindRenderer(axisTable[element.AxisIds()[0]]);
        renderer.AxisView.Zoom = zoom;
    }

    public void SetMargins(float left, float right)
    {
        margins.SetMargins(left, right);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void TopMargin(float value)
    {
        margins.TopMargin(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void BottomMargin(float value)
    {
        margins.BottomMargin(value);
    }

    /// <summary>
    /// Only each slot's first id is compared, and slots with no ids are skipped. The result carries
    /// the cached bounds of the matching slot.
    /// </summary>
    internal LayoutItem FindView(Series series)
    {
        if (slots == null)
        {
            return null;
        }

        for (int index = 0; index < slots.Length; index++)
        {
            System.Collections.Generic.List<System.Guid> ids = slots[index].AxisIds();

            if (ids.Count > 0)
            {
                if (ids[0].Equals(series.Id()))
                {
                    return new LayoutItem(bounds[index], margins.Side());
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Must run after the slot arrangement changes so that slots and bounds match the layout;
    /// AxisLayout.ResetSides calls it for both sides.
    /// </summary>
    public void RefreshBounds()
    {
        slots = SideSlots();
        bounds = ComputeBounds(slots);
    }

    public System.Drawing.RectangleF SlotBounds(int index)
    {
        // Returns an empty rectangle before the first refresh or when the index is past the end.
        if (bounds == null || bounds.Length <= index)
        {
            return System.Drawing.RectangleF.Empty;
        }

        return bounds[index];
    }

    public LayoutElement SlotAt(int index)
    {
        if (slots == null || index < 0 || index >= slots.Length)
        {
            return null;
        }

        return slots[index];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.Generic.Dictionary<System.Guid, Series> AxisTable()
    {
        return axisTable;
    }
}
