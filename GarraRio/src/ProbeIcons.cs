/*
 * Loads three icon bitmaps once, from resources embedded in the assembly, and shares them through
 * static accessors. The static constructor runs before the first accessor call. For each image it
 * opens the named manifest stream, builds a Bitmap, makes it transparent and closes the stream.
 */
using System.Drawing;
using System.IO;
using System.Reflection;

internal class ProbeIcons
{
    #region Fields

    private static readonly Bitmap probeImage;

    private static readonly Bitmap probeTickImage;

    private static readonly Bitmap probeGreyImage;

    #endregion

    static ProbeIcons()
    {
        Stream stream = typeof(ProbeIcons).Assembly.GetManifestResourceStream("Velbebex.GarraRio.Icons.Probe.bmp");
        probeImage = new Bitmap(stream);
        // MakeTransparent() with no argument treats the colour of the bitmap's bottom-left pixel
        // as transparent.
        probeImage.MakeTransparent();
        stream.Close();
        stream = typeof(ProbeIcons).Assembly.GetManifestResourceStream("Velbebex.GarraRio.Icons.ProbeTick.bmp");
        probeTickImage = new Bitmap(stream);
        probeTickImage.MakeTransparent();
        stream.Close();
        stream = typeof(ProbeIcons).Assembly.GetManifestResourceStream("Velbebex.GarraRio.Icons.ProbeGrey.bmp");
        probeGreyImage = new Bitmap(stream);
        probeGreyImage.MakeTransparent();
        stream.Close();
    }

    #region Public Procedures and Functions
    /// <summary>
    /// Returns the one instance built by the static constructor, so every caller shares the same
    /// Bitmap object.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static Bitmap ProbeImage()
    {
        return probeImage;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static Bitmap ProbeTickImage()
    {
        return probeTickImage;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static Bitmap ProbeGreyImage()
    {
        return probeGreyImage;
    }

    #endregion

}
