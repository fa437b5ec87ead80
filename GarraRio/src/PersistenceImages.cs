/*
 * Draws small bordered bitmaps for list entries: a solid colour chip and a three-stop horizontal
 * gradient chip, both filled inside a one-pixel margin and outlined in black; the caller owns the
 * returned bitmap.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// The small images of the colour page's lists: a colour chip, and a persistence colour's
/// gradient from cool at the left through tepid to hot.
/// </summary>
internal class PersistenceImages
{
    public Image ColourChip(Color colour, Size size)
    {
        Bitmap chip = new Bitmap(size.Width, size.Height);
        using (Graphics graphics = Graphics.FromImage(chip))
        using (Brush brush = new SolidBrush(colour))
        {
            graphics.FillRectangle(brush, 1, 1, size.Width - 2, size.Height - 2);
            // The outline is one pixel wider than its given size, so for a width of 16 both fill
            // and outline span x = 1 to 14, leaving the rightmost column clear.
            graphics.DrawRectangle(Pens.Black, 1, 1, size.Width - 3, size.Height - 3);
        }
        return chip;
    }

    public static Image GradientChip(Color hot, Color tepid, Color cool, Size size)
    {
        Bitmap chip = new Bitmap(size.Width, size.Height);
        using (Graphics graphics = Graphics.FromImage(chip))
        using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(0, 0, size.Width, size.Height), cool, hot, LinearGradientMode.Horizontal))
        {
            ColorBlend blend = new ColorBlend();
            blend.Colors = new[] { cool, tepid, hot };
            blend.Positions = new[] { 0f, 0.5f, 1f };
            // This blend replaces the constructor's two-colour cool-to-hot ramp, putting tepid
            // exactly at the middle.
            brush.InterpolationColors = blend;
            graphics.FillRectangle(brush, 1, 1, size.Width - 2, size.Height - 2);
            graphics.DrawRectangle(Pens.Black, 1, 1, size.Width - 3, size.Height - 3);
        }
        return chip;
    }
}
