/*
 * Builds GDI+ color matrices and ImageAttributes for drawing bitmaps either unchanged or in
 * grayscale. Every property builds a new object on each read, so changing one result never affects
 * another. Each ImageAttributes returned belongs to the caller, who must dispose it.
 */
using System.Drawing;
using System.Drawing.Imaging;

public static class ColorMatrices
{
    // GRAY-SCALE FILTERING

    public static System.Drawing.Imaging.ColorMatrix GrayscaleMatrix => new ColorMatrix(new float[][]
        {
            new float[] {.299f, .299f, .299f, 0, 0},
            new float[] {.587f, .587f, .587f, 0, 0},
            new float[] {.114f, .114f, .114f, 0, 0},
            new float[] {0, 0, 0, 1, 0},
            new float[] {0, 0, 0, 0, 1},
        });

    /// <summary>
    /// Each output channel becomes .299R + .587G + .114B while alpha is kept, so pure red (255,0,0)
    /// draws as a gray of about 76.
    /// </summary>
    public static System.Drawing.Imaging.ImageAttributes GrayscaleAttributes
    {
        get
        {
            // create an image attributes and set its color matrix
            ImageAttributes attributes = new ImageAttributes();
            attributes.SetColorMatrix(GrayscaleMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            return attributes;
        }
    }

    // IDENTITY

    public static System.Drawing.Imaging.ColorMatrix IdentityMatrix => new ColorMatrix(new float[][]
        {
            new float[] {1, 0, 0, 0, 0},
            new float[] {0, 1, 0, 0, 0},
            new float[] {0, 0, 1, 0, 0},
            new float[] {0, 0, 0, 1, 0},
            new float[] {0, 0, 0, 0, 1},
        });

    /// <summary>
    /// Maps every channel to itself, so bitmaps draw unchanged.
    /// </summary>
    public static System.Drawing.Imaging.ImageAttributes IdentityAttributes
    {
        get
        {
            // create an image attributes and set its color matrix
            ImageAttributes attributes = new ImageAttributes();
            attributes.SetColorMatrix(IdentityMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            return attributes;
        }
    }
}
