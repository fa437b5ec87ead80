/*
 * Holds one editable arbitrary waveform: a WaveformState of sample voltages plus data settings,
 * with previous and backup states, a history and channel data attached. Shape generation is handed
 * to WaveformGenerator, which clears the samples through ClearSamples and writes them back one by
 * one with SetSample or SetSampleAt. Resize, LoadSamples and SetSamples change the sample array
 * directly, CopyWaveform and CloneWaveform make independent copies, and NotifyWaveformChanged
 * raises the change event to subscribers. Height, ScaleX and ScaleY come from UpdateScale and are
 * used to map between pixels and voltages.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using AWGWaveType = Velbebex.GarraRio.Toolbars.Siggen.ArbitraryWaveformGenerator.AWGWaveType;
using Velbebex.GarraRio;

internal partial class WaveformEditor
{
	public delegate void WaveformChangedHandler(object sender, UpdateEventArgs e);

	/// <summary>
	/// Pixel height of the drawing area, zero until UpdateScale sets it; ToPointArray and the
	/// generator's line drawing read it.
	/// </summary>
	private int height;

	private float scaleX;

	private float scaleY;

	private readonly IParentHost parent;

	private readonly ChannelData channels;

	private readonly LogicSignalSettings logicSettings;

	private readonly WaveformSettings settings;

	private short channel;

	private int defaultChannel;

	private readonly InterfaceManager interfaceManager;

	private ColourConfig cursorMode;

	private readonly WaveformGenerator generator;

	private IIndexBuffer<int> horizontalBounds;

	private IIndexBuffer<int> verticalBounds;

	private bool isLoaded;

	private WaveformState waveform;

	private WaveformState previousWaveform;

	private WaveformState backupWaveform;

	private readonly WaveformHistory history;

	private WaveformChangedHandler waveformChanged;

	/// <summary>
	/// Synchronized locks on this instance, so adding and removing handlers from different threads
	/// don't interleave.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddWaveformChanged(WaveformChangedHandler handler)
	{
		this.waveformChanged += handler;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveWaveformChanged(WaveformChangedHandler handler)
	{
		this.waveformChanged -= handler;
	}

	public IIndexBuffer<int> HorizontalBounds
	{
		get
		{
			return this.horizontalBounds;
		}
	}

	public IIndexBuffer<int> VerticalBounds
	{
		get
		{
			return this.verticalBounds;
		}
	}

	public int Height
	{
		get
		{
			return this.height;
		}
	}

	public float ScaleX
	{
		get
		{
			return this.scaleX;
		}
	}

	public float ScaleY
	{
		get
		{
			return this.scaleY;
		}
	}

	public short Channel
	{
		get
		{
			return this.channel;
		}
	}

	public int DefaultChannel
	{
		get
		{
			return this.defaultChannel;
		}
	}

	public IParentHost Parent
	{
		get
		{
			return this.parent;
		}
	}

	public ToolType ActiveTool
	{
		get
		{
			return this.iod;
		}
		set
		{
			if (this.iod != value)
			{
				this.iod = value;
			}
		}
	}

	public ColourConfig CursorMode
	{
		get
		{
			return this.cursorMode;
		}
		set
		{
			this.cursorMode = value;
		}
	}

	public InterfaceManager InterfaceManager
	{
		get
		{
			return this.interfaceManager;
		}
	}

	public ChannelData Channels
	{
		get
		{
			return this.channels;
		}
	}

	public LogicSignalSettings LogicSettings
	{
		get
		{
			return this.logicSettings;
		}
	}

	public WaveformSettings Settings
	{
		get
		{
			return this.settings;
		}
	}

	public WaveformState Waveform
	{
		get
		{
			return this.waveform;
		}
		set
		{
			this.waveform = value;
		}
	}

	public WaveformState PreviousWaveform
	{
		get
		{
			return this.previousWaveform;
		}
		set
		{
			this.previousWaveform = value;
		}
	}

	public WaveformState BackupWaveform
	{
		get
		{
			return this.backupWaveform;
		}
		set
		{
			this.backupWaveform = value;
		}
	}

	public bool IsLoaded
	{
		get
		{
			return this.isLoaded;
		}
		set
		{
			this.isLoaded = value;
		}
	}

	public WaveformHistory History
	{
		get
		{
			return this.history;
		}
	}

	/// <summary>
	/// InitializeDefaults runs before channel and defaultChannel are assigned, so the channel
	/// argument survives construction.
	/// </summary>
	public WaveformEditor(IParentHost parent, short channel, InterfaceManager interfaceManager)
	{
		this.InitializeDefaults();
		this.channel = channel;
		this.defaultChannel = channel;
		this.interfaceManager = interfaceManager;
		this.parent = parent;
		this.iod = null;
		this.history = new WaveformHistory(this);
		this.generator = new WaveformGenerator(this);
		this.channels = new ChannelData(this);
		this.logicSettings = new LogicSignalSettings();
		this.settings = new WaveformSettings(this);
	}

	public PointF[] ToPointArray()
	{
		PointF[] array = new PointF[this.waveform.DataPoints.Voltages.Length];
		for (int i = 0; i < this.waveform.DataPoints.Voltages.Length; i++)
		{
			// x is the sample index and y is the voltage mapped to a pixel row using the current
			// height.
			PointF value = new PointF((float)i, WaveformMath.VoltageToPixel(this.waveform.DataPoints.Voltages[i], this.height));
			array.SetValue(value, i);
		}
		return array;
	}

	public void UpdateScale(int width, int height)
	{
		// Example: a 512-pixel width over 1024 samples gives ScaleX 0.5. ScaleY is the new height
		// over the stored one, so the stored height must be replaced only after the division;
		// going from 200 to 400 gives 2.
		this.scaleX = (float)width / (float)this.waveform.DataSettings.NumSamples;
		this.scaleY = (float)height / (float)this.height;
		this.height = height;
	}

	/// <summary>
	/// Only BITSTREAM takes its samples from the logic signal settings; every other type, including
	/// MANUALDRAW and UNKNOWN, goes through DrawWaveType.
	/// </summary>
	public void ApplyWaveType()
	{
		if (this.waveform.DataSettings.WaveType == AWGWaveType.MANUALDRAW || this.waveform.DataSettings.WaveType == AWGWaveType.UNKNOWN)
		{
			this.DrawWaveType(this.waveform.DataSettings.WaveType);
			return;
		}
		if (this.waveform.DataSettings.WaveType != AWGWaveType.BITSTREAM)
		{
			this.DrawWaveType(this.waveform.DataSettings.WaveType);
			return;
		}
		// ConvertToVoltages is asked for exactly NumSamples values, and the result replaces the
		// whole sample container.
		float[] array = this.logicSettings.ConvertToVoltages(this.waveform.DataSettings.NumSamples);
		this.waveform.DataPoints = new SamplePoints(array);
	}

	public void Resize(int size)
	{
		float[] array = new float[size];
		// The same size returns with no change; otherwise reading the old samples needs Voltages
		// to hold at least NumSamples entries.
		if (size == this.waveform.DataSettings.NumSamples)
		{
			return;
		}
		// Example: growing the 4 samples [a,b,c,d] to 6 gives [a,b,c,d,0,0], and shrinking them to
		// 2 keeps [a,b]. MinVoltage and MaxVoltage are left as they were.
		if (size > this.waveform.DataSettings.NumSamples)
		{
			for (int i = 0; i < size; i++)
			{
				float value;
				if (i < this.waveform.DataSettings.NumSamples)
				{
					value = this.waveform.DataPoints.Voltages[i];
				}
				else
				{
					value = 0f;
				}
				array.SetValue(value, i);
			}
		}
		if (size < this.waveform.DataSettings.NumSamples)
		{
			for (int j = 0; j < size; j++)
			{
				float value2 = this.waveform.DataPoints.Voltages[j];
				array.SetValue(value2, j);
			}
		}
		this.waveform.DataSettings.NumSamples = size;
		this.waveform.DataPoints.Voltages = array;
	}

	public void DrawLine(PointF start, PointF end)
	{
		this.generator.DrawLine(start, end);
	}

	public void DrawWaveType(AWGWaveType waveType)
	{
		this.generator.Generate(waveType);
	}

	public void Reset()
	{
		// Unlike construction, this also sets channel and defaultChannel back to 0.
		this.InitializeDefaults();
	}

	public void ClearSamples()
	{
		float[] samples = WaveformEditor.CreateZeroArray(this.waveform.DataSettings.NumSamples);
		this.waveform.DataPoints = new SamplePoints(samples);
	}

	public void LoadSamples(float[] samples, int channel)
	{
		if (samples != null)
		{
			// The type becomes UNKNOWN, and NumSamples takes the array's length so later resizing
			// and generation match the loaded data.
			this.waveform.DataPoints.Voltages = samples;
			this.waveform.DataSettings.MinVoltage = WaveformMath.MinValue(samples);
			this.waveform.DataSettings.MaxVoltage = WaveformMath.MaxValue(samples);
			this.waveform.DataSettings.NumSamples = samples.Length;
			this.waveform.DataSettings.WaveType = AWGWaveType.UNKNOWN;
			this.defaultChannel = channel;
		}
		else
		{
			// A null array resets the whole waveform, and channel and defaultChannel as well, to
			// their defaults.
			this.InitializeDefaults();
		}
	}

	public void SetSamples(float[] samples)
	{
		if (samples != null)
		{
			// NumSamples and WaveType keep their values; ActiveTool must be non-null here, since
			// the constructor leaves it null and f is called on it.
			this.waveform.DataPoints.Voltages = samples;
			this.waveform.DataSettings.MinVoltage = WaveformMath.MinValue(samples);
			this.waveform.DataSettings.MaxVoltage = WaveformMath.MaxValue(samples);
			this.iod.f();
		}
	}

	public void SetWaveform(WaveformState state)
	{
		if (state != null)
		{
			// Stores a copy, so later edits here leave the caller's state untouched; null is
			// ignored.
			this.waveform = this.CopyWaveform(state);
		}
	}

	public void SetSampleAt(float x, float y, int height)
	{
		// x goes through ClampToInt with bounds 0 and NumSamples - 1, and the voltage from
		// PixelToVoltage goes through Clamp with bounds -1 and 1 before it is stored.
		int index = WaveformMath.ClampToInt(x, 0, this.waveform.DataSettings.NumSamples - 1);
		float voltage = WaveformMath.PixelToVoltage(y, height);
		float clamped = WaveformMath.Clamp(voltage, -1f, 1f);
		this.waveform.DataPoints.Voltages.SetValue(clamped, index);
	}

	public void SetSample(int index, float value)
	{
		// No bounds or range handling here: Array.SetValue throws IndexOutOfRangeException for an
		// index outside the array.
		this.waveform.DataPoints.Voltages.SetValue(value, index);
	}

	public Color GetChannelColour(int channelIndex)
	{
		// Falls back to Color.Blue when a() returns null or reports IsNull, or when no channel
		// source is found for the index.
		if (this.interfaceManager.a() != null && !this.interfaceManager.a().IsNull)
		{
			ChannelSource channelSource = this.interfaceManager.a().ChannelRepository.a(channelIndex);
			if (channelSource != null)
			{
				return channelSource.Colour;
			}
		}
		return Color.Blue;
	}

	public WaveformState CloneWaveform()
	{
		if (this.waveform == null)
		{
			return null;
		}
		float[] array = new float[this.waveform.DataPoints.Voltages.Length];
		for (int i = 0; i < this.waveform.DataPoints.Voltages.Length; i++)
		{
			float value = this.waveform.DataPoints.Voltages[i];
			array.SetValue(value, i);
		}
		SamplePoints points = new SamplePoints(array);
		float minVoltage = this.waveform.DataSettings.MinVoltage;
		float maxVoltage = this.waveform.DataSettings.MaxVoltage;
		float dutyCycle = this.waveform.DataSettings.DutyCycle;
		int numSamples = this.waveform.DataSettings.NumSamples;
		int numCycles = this.waveform.DataSettings.NumCycles;
		AWGWaveType waveType = this.waveform.DataSettings.WaveType;
		// Unlike CopyWaveform, ManualDrawType is not carried over: the clone gets 0.
		WaveformDataSettings dataSettings = new WaveformDataSettings(minVoltage, maxVoltage, dutyCycle, numSamples, numCycles, waveType, 0, this.waveform.DataSettings.AreControlsEnabled);
		return new WaveformState(points, dataSettings);
	}

	public WaveformState CopyWaveform(WaveformState source)
	{
		if (source == null)
		{
			return null;
		}
		// The sample array is copied element by element into a new array, so edits to the copy
		// don't reach the source's array.
		float[] array = new float[source.DataPoints.Voltages.Length];
		for (int i = 0; i < source.DataPoints.Voltages.Length; i++)
		{
			float value = source.DataPoints.Voltages[i];
			array.SetValue(value, i);
		}
		SamplePoints points = new SamplePoints(array);
		WaveformDataSettings dataSettings = new WaveformDataSettings(source.DataSettings.MinVoltage, source.DataSettings.MaxVoltage, source.DataSettings.DutyCycle, source.DataSettings.NumSamples, source.DataSettings.NumCycles, source.DataSettings.WaveType, source.DataSettings.ManualDrawType, source.DataSettings.AreControlsEnabled);
		return new WaveformState(points, dataSettings);
	}

	public void ResetWaveformType()
	{
		if (this.waveform != null && this.waveform.DataSettings != null)
		{
			// A null waveform or null settings leave nothing to mark.
			this.waveform.DataSettings.WaveType = AWGWaveType.UNKNOWN;
		}
	}

	public void NotifyWaveformChanged(bool success, ChangeReason reason)
	{
		UpdateEventArgs args = new UpdateEventArgs(success, reason);
		this.OnWaveformChanged(args);
	}

	private void InitializeDefaults()
	{
		this.channel = 0;
		this.defaultChannel = 0;
		this.scaleX = 1f;
		this.scaleY = 1f;
		// Defaults: range -0.5 to 0.5, duty cycle 0.5, 1024 samples, 2 cycles, type NONE, controls
		// enabled. Height, history and the previous and backup states are not touched.
		WaveformDataSettings dataSettings = new WaveformDataSettings(-0.5f, 0.5f, 0.5f, 1024, 2, AWGWaveType.NONE, 0, true);
		float[] samples = WaveformEditor.CreateZeroArray(dataSettings.NumSamples);
		SamplePoints points = new SamplePoints(samples);
		this.waveform = new WaveformState(points, dataSettings);
	}

	private static float[] CreateZeroArray(int size)
	{
		float[] array = new float[size];
		for (int i = 0; i < size; i++)
		{
			array.SetValue(0, i);
		}
		return array;
	}

	private void OnWaveformChanged(UpdateEventArgs args)
	{
		// Handlers run synchronously on the caller's thread; with none subscribed, nothing
		// happens.
		if (this.waveformChanged != null)
		{
			this.waveformChanged(this, args);
		}
	}
}
