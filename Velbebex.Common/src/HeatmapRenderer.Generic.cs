using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

public static partial class HeatmapRenderer
{
    /// <summary>
    /// Creates a bitmap from data[x, y], each value picking its colour from the palette; values
    /// outside the palette take its first or last colour.
    /// </summary>
    public static Bitmap RenderBitmap<T>(T[,] data, int[] palette) where T : IConvertible
    {
        int width = data.GetLength(0);
        int height = data.GetLength(1);
        int[] pixels = new int[width * height];
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                long index = Math.Min(Math.Max(data[x, y].ToInt64(null), 0), palette.Length - 1);
                pixels[y * width + x] = palette[index];
            }
        }

        Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
        Marshal.Copy(pixels, 0, bits.Scan0, pixels.Length);
        bitmap.UnlockBits(bits);
        return bitmap;
    }
}
