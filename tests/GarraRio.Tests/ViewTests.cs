using System.Drawing;
using Velbebex.GarraRio.Graphing;
using Xunit;

public class ViewTests
{
    [Fact]
    public void LinearFactoriserPicksAPowerOfAThousandFromTheLargerEnd()
    {
        LinearAxisFactoriser factoriser = new LinearAxisFactoriser();
        factoriser.Calculate(0, 2500);
        Assert.Equal(1e-3, factoriser.Multiplier, 12);
        factoriser.Calculate(-0.004, 0.001);
        Assert.Equal(1e3, factoriser.Multiplier, 6);
        factoriser.Calculate(0, 2);
        Assert.Equal(500.0, 0.0005 * factoriser.BestPrecisionMultiplier(0.0005), 6);
    }

    [Fact]
    public void GridCellsLieBetweenTheSplitters()
    {
        Sized client = new Sized { Client = new Rectangle(0, 0, 300, 200) };
        InnerSplitter middle = new InnerSplitter(client, 1, 3);
        middle.a(100);
        IEdge top = new EdgeSplitter(client, 3), bottom = new EdgeSplitter(client, 0);
        Rectangle left = new EdgeBounds(bottom, new EdgeSplitter(client, 1), middle, top).GetBounds();
        Rectangle right = new EdgeBounds(bottom, middle, new EdgeSplitter(client, 2), top).GetBounds();
        Assert.Equal(new Rectangle(0, 0, 100, 200), left);
        Assert.Equal(new Rectangle(103, 0, 197, 200), right);
    }

    [Fact]
    public void ZoomAndPanMoveTheAxisMappingAndASavedStateUndoesThem()
    {
        AxisTransform transform = new AxisTransform();
        transform.SetSpan(10);
        transform.SetExtent(100);
        transform.Zoom = 2;
        Assert.Equal(20, transform.ToPixels(6), 9);
        transform.Offset = 10;
        Assert.Equal(40, transform.ToPixels(6), 9);
        Assert.Equal(6, transform.ToValue(40), 9);
        AxisState saved = new AxisState();
        transform.SaveState(saved);
        transform.Zoom = 4;
        transform.Offset = 50;
        transform.RestoreState(saved);
        Assert.Equal(2, transform.Zoom);
        Assert.Equal(40, transform.ToPixels(6), 9);
    }

    private class Sized : IClientSized
    {
        public Rectangle Client;
        public void SetMinimumSize(Size size) { }
        public Rectangle GetClientRectangle() { return Client; }
    }

    [Fact]
    public void AnOverlappedUnitLabelMovesBelowTheTopLabelAndHidesWhatItCovers()
    {
        AxisLabel top = new AxisLabel("10", 0, new SizeF(20, 12), true, false);
        AxisLabel next = new AxisLabel("8", 0, new SizeF(20, 12), true, false);
        top.SetTop(0);
        next.SetTop(14);
        AxisLabel unit = new AxisLabel("V", 0, new SizeF(20, 12), true, true);
        LabelLayout layout = new LabelLayout();
        layout.Layout(unit, new System.Collections.ArrayList { top, next });
        Assert.False(layout.IsClear);
        Assert.Equal(13f, unit.Top);
        Assert.Equal(new object[] { top }, layout.Info);
    }

    [Fact]
    public void ABatchOfColourChangesRedrawsOnce()
    {
        PreferenceStore store = PreferenceStore.Instance;
        Color old = store.GetColourPreferences()[ColourPreference.GridLine][0];
        int redraws = 0;
        System.Action count = () => redraws++;
        store.ColourChangeRequest += count;
        ColourConfig config = new ColourConfig();
        try
        {
            store.BeginBatch();
            store.SetColour(ColourPreference.GridLine, 0, Color.Olive);
            store.SetThickness(LineThicknessPreference.Channel, 3);
            Assert.Equal(0, redraws);
            store.EndBatch();
            Assert.Equal(1, redraws);
            Assert.Equal(Color.Olive.ToArgb(), config.GridColour.ToArgb());
            Assert.Equal(3f, config.LineWidth);
        }
        finally
        {
            store.ColourChangeRequest -= count;
            store.SetColour(ColourPreference.GridLine, 0, old);
            store.SetThickness(LineThicknessPreference.Channel, store.GetDefault(LineThicknessPreference.Channel));
            config.Dispose();
        }
    }
}
