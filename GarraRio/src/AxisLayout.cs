internal partial class AxisLayout
{
    private LayoutSide leftSide;

    private LayoutSide rightSide;

    /// <summary>
    /// Height reserved for the horizontal axis band. UpdateHeights sets it, ContentHeight subtracts
    /// it from the client height, and BuildRegion subtracts it from the extent.
    /// </summary>
    private int axisHeight;

    /// <summary>
    /// The footer is one label high, and footerTop places it at the bottom of the client area; both
    /// are set in UpdateHeights.
    /// </summary>
    private float footerHeight;

    private float footerTop;

    private AxisRegion region;

    /// <summary>
    /// Holds zero whenever axes are hidden, because ApplyScale replaces the incoming value.
    /// </summary>
    private float scale;

    private AppearanceProxy appearance;

    private GraphRenderOptions renderOptions;

    private System.Drawing.Size clientSize;

    private bool axesVisible;

    private bool fullAxisHeight;

    public void ResizeWidth(float width)
    {
        // The width is truncated to an int; rearranging the slots makes the right-side slots end
        // at the new width.
        clientSize.Width = (int)width;
        renderOptions.GetSlots().Arrange(width);
    }

    /// <summary>
    /// Heights must be computed first, because BuildRegion reads axisHeight; sides are then given
    /// their margins before the region is built from the content edges.
    /// </summary>
    public void ApplyLayout(float extent, bool fullHeight)
    {
        fullAxisHeight = fullHeight;
        UpdateHeights();
        LayoutSides(extent);
        BuildRegion(extent);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LayoutSide LeftSide()
    {
        return leftSide;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LayoutSide RightSide()
    {
        return rightSide;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Drawing.RectangleF PlotArea()
    {
        return new System.Drawing.RectangleF(this.ContentLeft(), this.Top(), this.ContentWidth(), this.ContentHeight());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Drawing.RectangleF FooterArea()
    {
        return new System.Drawing.RectangleF(this.ContentLeft(), this.footerTop, this.ContentWidth(), this.footerHeight);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public AxisRegion Region()
    {
        return region;
    }

    /// <summary>
    /// The left side is searched first, so a series found on both sides yields the left item.
    /// </summary>
    internal LayoutItem FindView(Series series)
    {
        LayoutItem item = leftSide.FindView(series);

        if (item == null)
        {
            item = rightSide.FindView(series);
        }

        return item;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal SlotLayout Slots()
    {
        return renderOptions.GetSlots();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal GraphRenderOptions RenderOptions()
    {
        return renderOptions;
    }

    public void ApplyScale(float value)
    {
        // With hidden axes every left and right slot element receives a scale of 0.
        scale = axesVisible ? value : 0f;

        foreach (LayoutElement element in renderOptions.GetSlots().LeftSlots())
        {
            element.ApplyScale(scale);
        }

        foreach (LayoutElement element in renderOptions.GetSlots().RightSlots())
        {
            element.ApplyScale(scale);
        }
    }

    public void ResetSides()
    {
        leftSide.RefreshBounds();
        rightSide.RefreshBounds();
    }

    public void SetClientSize(System.Drawing.Size size)
    {
        clientSize = size;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private GraphStyle Style()
    {
        return appearance.GetStyle();
    }

    private void UpdateHeights()
    {
        System.Drawing.SizeF labelSize = axesVisible ? StandardLabelSize() : System.Drawing.Size.Empty;
        // Example: a label height of 12 and padding of 4 give round(12*2+4) = 28. When axes are
        // hidden the label size is empty, so only the padding remains.
        int height = (int)System.Math.Round(labelSize.Height * 2f + this.Style().LabelPadding);

        if (height != axisHeight)
        {
            axisHeight = height;
        }

        // When the band is not full height, the computed value is discarded and replaced by
        // LabelGap, truncated to an int.
        if (!fullAxisHeight)
        {
            axisHeight = (int)this.Style().LabelGap;
        }

        // With hidden axes the footer height is 0, so footerTop equals the client height.
        footerHeight = labelSize.Height;
        footerTop = clientSize.Height - footerHeight;
    }

    private void LayoutSides(float extent)
    {
        // Unlike UpdateHeights, this uses the real label size even when axes are hidden.
        System.Drawing.SizeF labelSize = StandardLabelSize();
        this.PositionSides(labelSize, extent);
    }

    private void BuildRegion(float extent)
    {
        // The band is widened by the scale, half on each side. Example: ContentLeft 50,
        // ContentWidth 400 and scale 10 give originX 45, width 410, and offsets 5 at both ends.
        float originY = extent - axisHeight;
        float originX = this.ContentLeft() - this.Scale() / 2f;
        float width = this.ContentWidth() + this.Scale();
        float offsetX = this.ContentLeft() - originX;
        // Each layout pass creates a new region, so a reference obtained earlier from Region()
        // keeps the old geometry.
        region = new AxisRegion();
        region.OriginY(originY);
        region.Height(axisHeight);
        region.OriginX(originX);
        region.Width(width);
        region.OffsetX(offsetX);
        region.EndOffsetX(offsetX);
        region.OffsetY(this.Style().LabelPadding);
    }

    [System.Runtime.CompilerServices.SpecialName]
    private float Scale()
    {
        return scale;
    }

    private void PositionSides(System.Drawing.SizeF labelSize, float extent)
    {
        // Both sides get the same margins: 0 to extent across, LabelGap at the top, and two label
        // heights at the bottom.
        leftSide.SetMargins(0f, extent);
        leftSide.TopMargin(this.Top());
        leftSide.BottomMargin(labelSize.Height * 2f);
        rightSide.SetMargins(0f, extent);
        rightSide.TopMargin(this.Top());
        rightSide.BottomMargin(labelSize.Height * 2f);
    }

    [System.Runtime.CompilerServices.SpecialName]
    private float Top()
    {
        return Style().LabelGap;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private float ContentLeft()
    {
        // A negative right edge on the left side falls back to TitleGap; hidden axes override both
        // cases with LabelGap.
        float left = leftSide.RightEdge();

        if (left < 0f)
        {
            left = this.Style().TitleGap;
        }

        if (!axesVisible)
        {
            left = this.Style().LabelGap;
        }

        return left;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float ContentWidth()
    {
        float right = rightSide.LeftEdge();

        if (right < 0f)
        {
            right = clientSize.Width - this.Style().TitleGap;
        }

        if (!axesVisible)
        {
            right = clientSize.Width - this.Style().LabelGap;
        }

        // Clamped so overlapping edges give 0. Example: with the right limit at 280 and
        // ContentLeft at 290, the width is 0.
        return System.Math.Max(0f, right - ContentLeft());
    }

    [System.Runtime.CompilerServices.SpecialName]
    private float ContentHeight()
    {
        // Also clamped at zero when the top gap and the axis band exceed the client height.
        return System.Math.Max(0f, clientSize.Height - this.Top() - axisHeight);
    }
}
