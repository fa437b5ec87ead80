using System.Drawing;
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
}
