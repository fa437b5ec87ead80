using System;
using System.Drawing;
using System.Drawing.Imaging;
using Velbebex.GarraRio.Graphing;
using Velbebex.GarraRio.Persistance;

internal abstract partial class BaseRenderer : IDrawable
{
	private uint buffer;

	/// <summary>
	/// One column per sample up to the persistence sample limit (the count SampleLimitAdapter
	/// pins in persistence mode), and 8 divisions of 32 rows; a full-scale trace spans ±1.
	/// alternateXAxis set means XY data, whose x values take the columns on the same ±1 scale.
	/// </summary>
	protected BaseRenderer(PersistanceConfig config, ChannelSource channel, DataSource filterManager, Channel2 alternateXAxis)
	{
		syncRoot = new object();
		settings = config;
		dataSource = filterManager;
		sampleLimit = 1256;
		rowCount = (int)sampleLimit;
		columnsPerDivision = 32;
		bufferHeight = 8;
		scaleFactor = GetCellCount() / 2f;
		useAlternateData = alternateXAxis != null;
	}

	/// <summary>
	/// The row of a value, clamped to the picture.
	/// </summary>
	protected int ToCell(float value)
	{
		return Math.Max(0, Math.Min(GetCellCount() - 1, (int)(value * scaleFactor + GetCellCount() / 2)));
	}

	/// <summary>
	/// The column of an XY x value, clamped to the picture.
	/// </summary>
	protected int ToColumn(float value)
	{
		return Math.Max(0, Math.Min(rowCount - 1, (int)(value * rowCount / 2 + rowCount / 2)));
	}

	/// <summary>
	/// Adds a capture, its values scaled to full scale ±1, to the picture.
	/// </summary>
	public void Update(IBufferIndexSet transformedData, DateTime timeStamp)
	{
		buffer = transformedData.BufferIndex;
		DoUpdate(transformedData, timeStamp, 0);
	}

	public void SetCancel(FlagLatch jobInterruptFlag)
	{
	}

	public float MinimumTime {
		set { }
	}

	public uint Buffer {
		get { return buffer; }
	}

	/// <summary>
	/// The picture over the series' full scale and the samples' places on the time axis, in the
	/// channel's colour (Phosphor) or from cool through tepid to hot (Color).
	/// </summary>
	public void Draw(GraphView graph, Series axisData)
	{
		AxisTransform2 vertical = graph.Host.GetPointTransformFor(axisData);
		if (vertical == null) {
			return;
		}

		byte[,] picture = Data.Brightness;
		int columns = picture.GetLength(0), rows = picture.GetLength(1);
		var colours = PreferenceStore.Instance.GetColourPreferences();
		Color cool = colours[ColourPreference.PersistenceCool][axisData.Index()], tepid = colours[ColourPreference.PersistenceTepid][axisData.Index()], hot = colours[ColourPreference.PersistenceHot][axisData.Index()];
		bool phosphor = settings.GetColorScheme() == ColorScheme.Phosphor;
		var pixels = new int[columns * rows];
		for (var x = 0; x < columns; x++) {
			for (var y = 0; y < rows; y++) {
				int level = picture[x, y];
				if (level != 0) {
					pixels[(rows - 1 - y) * columns + x] = (phosphor ? Color.FromArgb(level, axisData.Colour()) : level < 128 ? Blend(cool, tepid, level * 2) : Blend(tepid, hot, level * 2 - 256)).ToArgb();
				}
			}
		}

		using (var bitmap = new Bitmap(columns, rows, PixelFormat.Format32bppArgb)) {
			BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, columns, rows), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			System.Runtime.InteropServices.Marshal.Copy(pixels, 0, bits.Scan0, pixels.Length);
			bitmap.UnlockBits(bits);
			AxisTransform2 horizontal = graph.Host.GetHorizontalTransform();
			Graphics target = graph.Graphics();
			var clipper = new Velbebex.GarraRio.Drawing.Clipper();
			clipper.SetGraphics(target);
			clipper.AxisLayout = graph.GetAxisLayout();
			clipper.SetClip();
			target.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
			target.DrawImage(bitmap, RectangleF.FromLTRB(horizontal.ToPixel(0), vertical.ToPixel(axisData.Range()), horizontal.ToPixel(columns), vertical.ToPixel(-axisData.Range())));
			clipper.ClearClip();
		}
	}

	private static Color Blend(Color from, Color to, int weight)
	{
		return Color.FromArgb(from.R + (to.R - from.R) * weight / 255, from.G + (to.G - from.G) * weight / 255, from.B + (to.B - from.B) * weight / 255);
	}
}
