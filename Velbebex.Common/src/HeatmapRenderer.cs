using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Contains functions to render 2D data as bitmaps.
/// </summary>
public static partial class HeatmapRenderer
{
    /// <summary>
    /// Generates a palette of colours
    /// </summary>
    /// <param name="bits">Used to scale the number of colours in the array</param>
    /// <returns>An arrary of 8-bit AARRGGBB colours</returns>
    private static int[] GenerateEcmsPalette(int bits)
    {
        // With bits 1 the scale is 8, giving 256 palette entries; bits 2 would give 65536.
        int scale = 4 << bits;
        int size = 1 << scale;

        int[] ecmsPalette = new int[size];

        int startColour = Color.Blue.ToArgb();
        int endColour = Color.Red.ToArgb();

        for (uint i = 0; i < size; ++i)
        {
            // Blend runs from 0 to 1 across the palette; a palette of one entry would divide by
            // zero.
            float blend = (float)i / (size - 1);
            int colour = unchecked((int)0xFF000000);
            

            for (int colourElement = 0; colourElement < 3; colourElement++)
            {
                //Extract the component of the colour of interest.
                int componentShift = 8 * colourElement;
                // Only the low three bytes, blue, green and red, are blended; alpha is fixed
                // opaque.
                int componentMask = 0xFF << componentShift;

                // Blend weights the start colour, so entries go from red at index 0 toward blue at
                // the top.
                colour |=
                  (int)
                  (blend * ((startColour & componentMask) >> componentShift) +
                   (1 - blend) * ((endColour & componentMask) >> componentShift)) <<
                  componentShift;
            }

            ecmsPalette[i] = colour;
        }

        // Index 0 is forced to white so zero values show as background.
        ecmsPalette[0] = Color.White.ToArgb();

        return ecmsPalette;
    }

    /// <summary>
    /// Creates a bitmap from 2D data.
    /// </summary>
    /// <param name="data">The data to use in the bitmap.</param>
    /// <returns>A bitmap created from the data.</returns>
    public static Bitmap RenderBitmap(ushort[,] data)
    {
        return RenderBitmap(data, GenerateEcmsPalette(1));
    }

	/// <summary>
	/// Creates a bitmap from 2D data.
	/// </summary>
	/// <param name="data">The data to use in the bitmap.</param>
	/// <returns>A bitmap created from the data.</returns>
    public static Bitmap RenderBitmap(int[,] data)
	{
		return RenderBitmap(data, GenerateEcmsPalette(1));
	}

    /// <summary>
    /// Creates a bitmap from 2D data.
    /// </summary>
    /// <param name="data">The data to use in the bitmap.</param>
    /// <returns>A bitmap created from the data.</returns>
    public static Bitmap RenderBitmap(byte[,] data)
    {
        return RenderBitmap(data, GenerateEcmsPalette(1));
    }
}
