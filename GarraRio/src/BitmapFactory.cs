using System.Drawing;
using System.Drawing.Imaging;

/// <summary>
/// Makes the off-screen bitmaps graph items draw from, measured against the view's graphics.
/// </summary>
internal partial class BitmapFactory : IGraphicsHost
{
	private readonly Graphics compatGraphics;

	public BitmapFactory(AppearanceProxy coloursConfig, Graphics compatGraphics)
	{
		this.compatGraphics = compatGraphics;
	}

	public Graphics CompatGraphics { get { return compatGraphics; } }

	public static Bitmap CreateCompatibleBitmap(Size size)
	{
		return new Bitmap(size.Width, size.Height, PixelFormat.Format32bppPArgb);
	}

	/// <summary>
	/// Returns the bitmap with the given colour made transparent.
	/// </summary>
	public Bitmap CreateBitmaps(Bitmap bitmap, Color transparent)
	{
		bitmap.MakeTransparent(transparent);
		return bitmap;
	}
}
