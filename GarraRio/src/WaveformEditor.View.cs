using System.Drawing;

/// <summary>
/// The drawing half of WaveformEditor: the limits of its settings and how its plot looks.
/// </summary>
internal partial class WaveformEditor
{
	/// <summary>
	/// A fixed range of a setting.
	/// </summary>
	private class Limits<T> : IIndexBuffer<T>
	{
		public Limits(T minimum, T maximum)
		{
			Minimum = minimum;
			Maximum = maximum;
		}

		public T Minimum { get; }

		public T Maximum { get; }
	}

	/// <summary>
	/// The trace's pen and the grid's colour.
	/// </summary>
	public class PlotLook
	{
		public float LineWidth { get; set; } = 1f;

		public Color Colour { get; set; } = Color.Gray;
	}

	private static readonly IIndexBuffer<int> SampleLimits = new Limits<int>(3, 8192);
	private static readonly IIndexBuffer<int> CycleLimits = new Limits<int>(1, 100);
	private static readonly IIndexBuffer<float> VoltageLimits = new Limits<float>(-1f, 1f);
	private readonly PlotLook plotStyle = new PlotLook();

	/// <summary>
	/// The active drawing tool (ActiveTool).
	/// </summary>
	private ToolType iod;

	public IIndexBuffer<int> NumSamplesRange
	{
		get { return SampleLimits; }
	}

	public IIndexBuffer<int> NumCyclesRange
	{
		get { return CycleLimits; }
	}

	public IIndexBuffer<float> MinVoltageRange
	{
		get { return VoltageLimits; }
	}

	public IIndexBuffer<float> MaxVoltageRange
	{
		get { return VoltageLimits; }
	}

	/// <summary>
	/// The canvas area the waveform is drawn in, in pixels; the editor's window sets it.
	/// </summary>
	public Rectangle ViewArea { get; set; }

	/// <summary>
	/// The window showing the editor, null while none is open.
	/// </summary>
	public AwgEditorForm Window { get; set; }

	public PlotLook PlotStyle
	{
		get { return plotStyle; }
	}

	/// <summary>
	/// The pixel height the samples were last mapped to.
	/// </summary>
	public int PlotHeight
	{
		get { return this.height; }
	}
}
