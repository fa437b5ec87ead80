/// <summary>
/// Drives a rubber-band zoom: Begin records the anchor, Track redraws an XOR rectangle as the drag
/// changes, and Finish erases it, zooms and ends the redraw scope. XOR drawing toggles pixels, so
/// each rectangle is drawn twice, once to show it and once to erase it. In vertical mode the box
/// spans the full plot height and only the horizontal axis zooms; otherwise both axes zoom,
/// provided the box reaches the plot area.
/// </summary>
internal class MarqueeZoom
{
    private readonly AxisLayout axisLayout;

    private readonly ZoomController graphZoom;

    private readonly IXorDrawer frontBuffer;

    private readonly UpdateScope graphRedraw;

    private int height;

    private int width;

    private bool vertical;

    private System.Drawing.Point start;

    [System.Runtime.CompilerServices.SpecialName]
    public void SetVertical(bool value)
    {
        vertical = value;
    }

    public MarqueeZoom(AxisLayout axisLayout, ZoomController graphZoom, IXorDrawer frontBuffer, UpdateScope graphRedraw)
    {
        this.axisLayout = axisLayout;
        this.graphZoom = graphZoom;
        this.frontBuffer = frontBuffer;
        this.graphRedraw = graphRedraw;
        vertical = false;
    }

    public void Begin(System.Drawing.Point point)
    {
        start = point;
        // A zero size keeps the first Track from erasing, because nothing has been drawn yet.
        height = 0;
        width = 0;
        Log.Write(System.Diagnostics.TraceLevel.Info, "Start MarqueeZoom", "UI");
    }

    public void Track(System.Drawing.Size size)
    {
        // Erases the old rectangle before storing the new size, then draws the new one.
        if (IsLargeEnough())
        {
            DrawMarquee();
        }

        width = size.Width;
        height = size.Height;

        if (IsLargeEnough())
        {
            DrawMarquee();
        }
    }

    public void Finish()
    {
        // A drag below the threshold leaves nothing drawn, so no erase, no zoom and no EndUpdate
        // call happen.
        if (IsLargeEnough())
        {
            Log.Write(System.Diagnostics.TraceLevel.Info, "End MarqueeZoom", "UI");
            DrawMarquee();
            ApplyZoom();
            graphRedraw.EndUpdate();
        }
    }

    private bool IsLargeEnough()
    {
        // Both sides must be at least 4 pixels, or, in vertical mode, the width alone. Example:
        // width -5 and height 2 passes only in vertical mode.
        return System.Math.Abs(width) >= 4 && System.Math.Abs(height) >= 4 || (vertical && !(System.Math.Abs(width) < 4));
    }

    private void DrawMarquee()
    {
        if (vertical)
        {
            System.Drawing.Point topLeft = new System.Drawing.Point(start.X, (int)axisLayout.PlotArea().Top);
            frontBuffer.DrawXorRectangle(topLeft, new System.Drawing.Size(width, (int)axisLayout.PlotArea().Height));
        }
        else
        {
            frontBuffer.DrawXorRectangle(start, new System.Drawing.Size(width, height));
        }
    }

    private void ApplyZoom()
    {
        if (vertical)
        {
            // A vertical marquee covers the whole plot height regardless of the drag's Y position.
            start.Y = (int)axisLayout.PlotArea().Top;
            height = (int)axisLayout.PlotArea().Height;
            ZoomX();
        }
        else
        {
            // Each check rejects a box lying fully outside one edge. Example: plot left 50,
            // start.X 30 and width 10 end at 40, so nothing zooms.
            if (start.X < axisLayout.PlotArea().Left)
            {
                if (start.X + width < axisLayout.PlotArea().Left)
                {
                    return;
                }
            }

            if (start.X > axisLayout.PlotArea().Right)
            {
                if (start.X + width > axisLayout.PlotArea().Right)
                {
                    return;
                }
            }

            if (start.Y < axisLayout.PlotArea().Top)
            {
                if (start.Y + height < axisLayout.PlotArea().Top)
                {
                    return;
                }
            }

            if (start.Y > axisLayout.PlotArea().Bottom)
            {
                if (start.Y + height > axisLayout.PlotArea().Bottom)
                {
                    return;
                }
            }

            if (height == 0 || width == 0)
            {
                return;
            }

            ZoomX();
            ZoomY();
        }
    }

    private void ZoomX()
    {
        if (width < 0)
        {
            // Clamps the box to one pixel past the plot edge. Example: plot right 400, start.X 350
            // and width 100 become width 51.
            width = (int)System.Math.Max(width, axisLayout.PlotArea().Left - 1f - start.X);
        }

        if (width > 0)
        {
            width = (int)System.Math.Min(width, axisLayout.PlotArea().Right + 1f - start.X);
        }

        // Integer division halves the width. The factor is the plot width over the box width, e.g.
        // 400/51 ≈ 7.84.
        float centre = width / 2 + start.X;
        double factor = System.Math.Abs(axisLayout.PlotArea().Width / width);
        graphZoom.ZoomXAt(centre, factor);
    }

    private void ZoomY()
    {
        if (height < 0)
        {
            // Same clamping as ZoomX, applied to the top and bottom plot edges.
            height = (int)System.Math.Max(height, axisLayout.PlotArea().Top - 1f - start.Y);
        }

        if (height > 0)
        {
            height = (int)System.Math.Min(height, axisLayout.PlotArea().Bottom + 1f - start.Y);
        }

        float centre = height / 2 + start.Y;
        // The factor is computed in float here, where ZoomX uses double.
        float factor = System.Math.Abs(axisLayout.PlotArea().Height / height);
        graphZoom.ZoomYAt(centre, factor);
    }
}
