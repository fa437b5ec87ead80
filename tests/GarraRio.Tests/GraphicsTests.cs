/*
 * Draws a line sprite into a GDI+ back buffer, then erases it, checking that one pixel turns red
 * and then back to white.
 */
using System.Drawing;
using Xunit;

namespace GarraRio.Tests
{
    public class GraphicsTests
    {
        private class Line : ILineBounds
        {
            public PointF GetStartPoint() { return new PointF(0, 0); }
            public PointF GetEndPoint() { return new PointF(10, 0); }
            public RectangleF GetArea() { return LineBounds.GetExpandedBounds(this, 1, 1); }
        }

        [Fact]
        public void LineSpriteOnGdiPlusBufferDrawsAndEraseRestoresBackground()
        {
            // The false argument gives the bitmap-backed buffer that the cast expects; its
            // graphics object is then read as a Bitmap for pixel checks.
            var buffer = (BitmapBackBuffer)new GraphicsFactory(false).CreateBuffer(null, new Size(20, 20));
            var factory = new LineSpriteFactory(1, Color.Red);
            factory.SetLineMetrics(new Line());
            ISprite sprite = factory.CreateSprite(buffer);
            var pixels = (Bitmap)buffer.GetGraphics();

            sprite.Draw(new Point(5, 10));
            // Drawn at (5, 10), the line runs from x 5 to 15 on row 10, so pixel (10, 10) lies on
            // it.
            Assert.Equal(Color.Red.ToArgb(), pixels.GetPixel(10, 10).ToArgb());

            sprite.Erase();
            // Erasing must bring back the buffer's white background under the line.
            Assert.Equal(Color.White.ToArgb(), pixels.GetPixel(10, 10).ToArgb());
        }
    }
}
