/*
 * Builds small colour swatch bitmaps: a solid square with a black frame, or a three-stop
 * horizontal gradient bar with a black outline. GetSwatch caches solid swatches by colour for one
 * size at a time.
 */
using System.Collections.Generic;

using System.Drawing;

public class SwatchImageCache
{

    public static Image CreateSolidSwatch(Color color, Size size)
    {
        int width = size.Width;
        int height = size.Height;
        Bitmap image = new Bitmap(width, height);
        Graphics g = Graphics.FromImage(image);

        // Example: a 16×16 image gets a black 8×8 block at (3,3) and a 6×6 colour block at (4,4),
        // leaving a one-pixel black frame.
        g.FillRectangle(new SolidBrush(Color.Black), width / 4 - 1, height / 4 - 1, width / 2, height / 2);
        g.FillRectangle(new SolidBrush(color), width / 4, height / 4, width / 2 - 2, height / 2 - 2);

        return image;
    }

    public static Image CreateGradientSwatch(
        Color colorStart, Color colorMiddle, Color colorEnd, Size size)
    {

        int width = size.Width;
        int height = size.Height;

        Bitmap image = new Bitmap(width, height);
        Graphics graphics = Graphics.FromImage(image);

        // The bar runs from x = 4 to the right edge across the middle half of the height.
        // Inflating it by 1 gives the black outline.
        Rectangle rect = new Rectangle(4, height / 4, width - 4 - 1, height / 2 - 2);

        System.Drawing.Drawing2D.LinearGradientBrush brush =
            new System.Drawing.Drawing2D.LinearGradientBrush(rect, colorStart, colorEnd, 0f);

        System.Drawing.Drawing2D.ColorBlend colorBlend = new System.Drawing.Drawing2D.ColorBlend(3);
        colorBlend.Colors = new Color[] {colorStart, colorMiddle, colorEnd};
        // The middle colour sits at the centre, between the start and end colours.
        colorBlend.Positions = new float[] {0, 0.5f, 1};

        brush.InterpolationColors = colorBlend;

        graphics.FillRectangle(Brushes.Black, Rectangle.Inflate(rect, 1, 1));
        graphics.FillRectangle(brush, rect);

        return image;
    }

    private Size iconSize;
    private Dictionary<Color, Image> imageList;

    public Image GetSwatch(Color folderColor, Size size)
    {
        // Asking for a different size replaces the whole dictionary, so swatches are cached only
        // for the size most recently asked for.
        if (iconSize != size)
        {
            iconSize = size;
            imageList = new Dictionary<Color, Image>();
        }

        if (!imageList.ContainsKey(folderColor))
        {
            imageList[folderColor] = SwatchImageCache.CreateSolidSwatch(folderColor, size);
        }

        return imageList[folderColor];
    }
}
