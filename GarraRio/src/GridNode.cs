/*
 * Provides drawing helpers for a graph display: fixed marker rectangles, clamping of a point plus
 * size against a listener's X and Y limits, an off-screen bitmap for a cursor label, and a
 * renderer with a value-equal style key. BoundsLimiter measures how far a far corner goes past the
 * limits and tells the listener for each axis that is cut. MarkerLabel rebuilds its bitmap only
 * when its rebuild flag, line colour or RPM setting changes, and passes the new bitmap to its
 * graphics host. GraphRenderer is built only through the screen or printer factory, which sets its
 * mode and sample size.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Drawing.Drawing2D;

internal class MarkerGeometry 
{
	/// <summary>
	/// The half rectangles overlap: lower spans y from -2 to 13 and upper from -13 to 2, so both
	/// cover the band around the origin. The left ones cover x from -10 to 0.
	/// </summary>
	public static readonly Rectangle SquareBounds 
		= new Rectangle(-10, -10, 20, 20);
	public static int Scale = 10;
	public static readonly Rectangle LowerHalfBounds 
		= new Rectangle(-10, -2, 20, 15);
	public static readonly Rectangle UpperHalfBounds 
		= new Rectangle(-10, -13, 20, 15);
	public static readonly Rectangle LeftLowerBounds 
		= new Rectangle(-10, -2, 10, 15);
	public static readonly Rectangle LeftUpperBounds 
		= new Rectangle(-10, -13, 10, 15);
}

internal class ObjectCache
{
	public static void Clear()
	{
		// A new table replaces the old one instead of emptying it.
		sm_HashtableKeyCache = new Hashtable();
	}

	private static Hashtable sm_HashtableKeyCache = new Hashtable();
}

#region Child Class : BoundsLimiter

internal partial class BoundsLimiter
{
	/// <summary>
	/// Clamps the far corner and returns the size that remains. For example, p=(5,5), size=(10,10)
	/// and XLimits 0..12 give dp.X=15, clamped to 12, so OverXLimit(3) is called and the width
	/// becomes 7.
	/// </summary>
	public static SizeF ClampToLimits(PointF p, SizeF size, ILimitListener gridRow)
	{
		PointF dp = new PointF(p.X + size.Width, p.Y + size.Height);
		float xOverlimit;
		dp.X = SetFromUnscaled(dp.X, gridRow.XLimits, out xOverlimit);
		if (xOverlimit != 0f)
			gridRow.OverXLimit(xOverlimit);
		float yOverlimit;
		dp.Y = SetFromUnscaled(dp.Y, gridRow.YLimits, out yOverlimit);
		if (yOverlimit != 0f)
			gridRow.OverYLimit(yOverlimit);

		SizeF adjustedSize = new SizeF(dp.X - p.X, dp.Y - p.Y);
		return adjustedSize;
	}

	/// <summary>
	/// Uses the same clamp but notifies no listener. It returns false at the first axis that is
	/// out, so Y is not checked when X already fails.
	/// </summary>
	public static bool FitsWithinLimits(PointF p, SizeF size, ILimitListener gridRow)
	{
		PointF dp = new PointF(p.X + size.Width, p.Y + size.Height);
		float overlimit;
		dp.X = SetFromUnscaled(dp.X, gridRow.XLimits, out overlimit);
		if (overlimit != 0f)
			return false;
		dp.Y = SetFromUnscaled(dp.Y, gridRow.YLimits, out overlimit);
		if (overlimit != 0f)
			return false;
		return true;
	}

	/// <summary>
	/// overLimit is positive above the maximum, negative below the minimum and zero inside. For
	/// example, 15 against a maximum of 12 gives 3, and -2 against a minimum of 0 gives -2.
	/// </summary>
	private static float SetFromUnscaled(float value, IIndexBuffer<float> limits, out float overLimit)
	{
		float clamped = Math.Min(Math.Max(value, limits.Minimum), limits.Maximum);
		overLimit = value - clamped;
		return clamped;
	}
}

#endregion // BoundsLimiter

#region Child Class : MarkerLabel

internal partial class MarkerLabel : IDisposable
{
	#region  Constructor / Dispose

	/// <summary>
	/// The regular font is created here and released in Dispose.
	/// </summary>
	public MarkerLabel(IGraphicsHost spriteStore)
	{
		m_spriteStore = spriteStore;
		m_deltaString = "1/" + (char)0x394;
		m_font = new Font(FontFamily.GenericSansSerif, 7f);
	}

	#endregion  // Constructor

	#region Draw

	public void UpdateBitmap(Color lineColour)
	{
		// Skips the rebuild while the bitmap still matches the current colour and RPM setting.
		if (!m_needToRemakeBuffer && this.m_lineColor == lineColour && m_rpmCursorOn == OperatingModeSettings.Instance.GetRpm())
			return;

			m_rpmCursorOn = OperatingModeSettings.Instance.GetRpm();
			this.m_lineColor = (Color) (lineColour);
			using (Font boldFont = new Font(FontFamily.GenericSansSerif, 7f, FontStyle.Bold))
			{
				Size sizeDelta = Size.Ceiling(m_spriteStore.CompatGraphics.MeasureString(m_deltaString, boldFont));
				// The width is measured on template text, so the data part is wide enough for the
				// widest value. The RPM part is measured only while the cursor is on.
				Size sizeData = Size.Ceiling(m_spriteStore.CompatGraphics.MeasureString("0.00000MHz" 
					+ (m_rpmCursorOn ? " , 00000RPM" : string.Empty), m_font));

				Size size = Size.Empty;
				size.Height = sizeDelta.Height + 1;

				int patchSize = 6;
				// The delta part holds a 2-pixel margin, the 6-pixel colour patch and then the
				// delta text.
				int deltaPartWidth = sizeDelta.Width + patchSize + 2;
				int dataPartWidth = sizeData.Width + 3;
				size.Width = deltaPartWidth + dataPartWidth;

				Bitmap bitmap = BitmapFactory.CreateCompatibleBitmap(new Size(size.Width, size.Height + 1));

				using (
					Graphics offScreenGraphics = Graphics.FromImage(bitmap))
				{
					//Draw blank
					Rectangle deltaRect = new Rectangle(Point.Empty, new Size(deltaPartWidth, size.Height));

					// The white fill covers the extra pixel row the bitmap was given.
					offScreenGraphics.FillRectangle(Brushes.White, 0, 0, size.Width, size.Height + 1);

					offScreenGraphics.FillRectangle(SystemBrushes.ControlDark, deltaRect);
					// Width and height are one pixel less so that the outline stays inside the
					// data part. Callers read this area through DataRect.
					m_dataRect = new Rectangle(new Point(deltaPartWidth, 0), new Size(dataPartWidth - 1, size.Height - 1));
					offScreenGraphics.DrawRectangle(SystemPens.ControlDark, m_dataRect);
					//Write data
					offScreenGraphics.DrawString(m_deltaString, boldFont, Brushes.White, new PointF(patchSize + 2, 1));

					using (Brush brush = new SolidBrush(lineColour))
					{
						// Centres the patch vertically: a height of 14 gives (14-6)>>1 = 4.
						offScreenGraphics.FillRectangle(brush, 2, (size.Height - patchSize) >> 1, patchSize, patchSize);
						offScreenGraphics.DrawRectangle(Pens.Black, 2, (size.Height - patchSize) >> 1, patchSize, patchSize);
					}
				}

				// The previous bitmap is disposed before the host's new result takes its place.
				ReleaseSpriteBuffer();
				m_blockTexture = m_spriteStore.CreateBitmaps(bitmap, Color.Beige);
			}

			m_needToRemakeBuffer = false;
	}

	private void ReleaseSpriteBuffer()
	{
		if (m_blockTexture != null)
		{
			m_blockTexture.Dispose();
			m_blockTexture = null;
		}
	}

	#endregion Draw

	#region IDisposable Member

	public void Dispose()
	{
		// Further calls do nothing after the first.
		if (m_disposed)
			return;

		m_font.Dispose();

		ReleaseSpriteBuffer();
		m_disposed = true;
	}

	#endregion IDisposable Member

	#region properties

	public Rectangle DataRect
	{
		get { return m_dataRect; }
	}
	public Font DataFont
	{
		get { return m_font; }
	}
	public bool RpmViewCursorOn
	{
		get { return this.m_rpmCursorOn; }
	}
	#endregion

	#region private data objects

	private IGraphicsHost m_spriteStore;
	private Bitmap m_blockTexture;

	private Rectangle m_dataRect;

	private string m_deltaString;
	private Font m_font;
	private bool m_rpmCursorOn;

	private bool m_needToRemakeBuffer = true;

	private bool m_disposed;
	private Color m_lineColor;

	#endregion
}


#endregion // MarkerLabel

#region Child Class : GraphRenderer

internal class GraphRenderer
{
	/// <summary>
	/// Serves as a hashtable key: two keys match when colour, printer flag and highlight flag are
	/// all equal.
	/// </summary>
	private class StyleKey
	{
		private Color lineColour;
		private bool printer;
		private bool isHighlight;

		public StyleKey(Color colour, bool printer, bool isHighlight)
		{
			this.lineColour = colour;
			this.printer = printer;
			this.isHighlight = isHighlight;
		}

		public override int GetHashCode()
		{
			int hashCode = lineColour.GetHashCode();

			// Folds each field in with multiplier 29, so the same values always give the same
			// hash, as Equals needs.
			hashCode = 29 * hashCode + printer.GetHashCode();
			hashCode = 29 * hashCode + isHighlight.GetHashCode();

			return hashCode;
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			StyleKey other = obj as StyleKey;
			if (other == null)
				return false;
			if (!Object.Equals(lineColour, other.lineColour))
				return false;
			if (!Object.Equals(printer, other.printer))
				return false;
			if (!Object.Equals(isHighlight, other.isHighlight))
				return false;

			return true;
		}
	}

	#region Constructor / Dispose

	/// <summary>
	/// Private, so instances come only from the factories.
	/// </summary>
	private GraphRenderer(GraphStyle graphAppearance)
	{
		m_graphAppearance = graphAppearance;
	}

	public static GraphRenderer CreateForScreen(GraphStyle graphAppearance)
	{
		GraphRenderer retVal = new GraphRenderer(graphAppearance);
		retVal.m_isImage = false;
		// Screen rendering uses a 1×1 sample size, while the printer factory leaves it empty.
		retVal.m_sampleSize = new Size(1, 1);
		return retVal;
	}

	public static GraphRenderer CreateForPrinter(GraphStyle graphAppearance)
	{
		GraphRenderer retVal = new GraphRenderer(graphAppearance);
		retVal.m_isImage = true;
		retVal.m_sampleSize = Size.Empty;
		return retVal;
	}

	private void DrawRect(Size size, Graphics g)
	{
		//Draw blank
		using (Brush brush = new SolidBrush(m_lineColor))
		{
			// The outline is one pixel smaller so its right and bottom edges fall inside the
			// filled area.
			Rectangle rect = new Rectangle(new Point(0, 0), size);
			g.FillRectangle(brush, rect);
			g.DrawRectangle(Pens.Black,
				new Rectangle(new Point(0, 0), new Size(rect.Size.Width - 1, rect.Size.Height - 1)));
		}
	}
	#endregion Constructor

	#region private data objects

	private readonly GraphStyle m_graphAppearance;
	/// <summary>
	/// True for renderers made by CreateForPrinter.
	/// </summary>
	private bool m_isImage;
	private Size m_sampleSize;
	private Graphics m_graphics;
	private Color m_lineColor;

	#endregion
}


#endregion  // GraphRenderer
