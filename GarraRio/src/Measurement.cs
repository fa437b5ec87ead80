using System;
using System.ComponentModel;
using System.Linq;
using Velbebex.Common;
using Velbebex.Common.Dal;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// One measurement of a view, a row of the measurement grid: a kind of measurement taken on a
/// channel over a scope on each capture, with the statistics of its latest values.
/// </summary>
internal class Measurement : ExistingMeasurement, INotifyPropertyChanged
{
	private readonly IMeasurementManager manager;
	private readonly MarkerGroup markers;
	private readonly object syncRoot;
	private readonly CaptureWindow2 model;
	private ValueSeries<double> values;
	private MeasurementBase strategy;
	private HarmonicSettings settings;
	private Channel2 channel;
	private MeasurementScope scope;
	private bool lowpass;
	private double result = double.NaN;

	public event PropertyChangedEventHandler PropertyChanged;

	public Measurement(IMeasurementManager manager, MeasurementBase strategy, HarmonicSettings settings, Channel2 channel, MeasurementScope scope, MarkerGroup markers, BufferSynchroniser synchroniser, object syncRoot, CaptureWindow2 model, bool isDeepMemory)
	{
		this.manager = manager;
		this.markers = markers;
		this.syncRoot = syncRoot;
		this.model = model;
		values = new ValueSeries<double>(MeasurementStoreController.MaximumBufferSize.Value);
		Set(channel, strategy, scope, settings, false);
	}

	public Channel2 Channel { get { return channel; } }

	public MeasurementBase Strategy { get { return strategy; } }

	public HarmonicSettings Settings { get { return settings; } }

	public MeasurementScope MeasurementScope { get { return scope; } }

	public MeasurementKind Type { get { return strategy.MeasurementType; } }

	public string GetFriendlyMeasurementName { get { return strategy.FriendlyName; } }

	public float Threshold { get { return settings.GetMeasurementThreshold(); } }

	public bool Lowpass { get { return lowpass; } }

	/// <summary>The measurement store entry of its values: its channel's.</summary>
	public int TraceIndex { get { return channel.SourceIndex; } }

	public int PacketCount { get { return TraceIndex; } }

	public int ResultCount { get { lock (values) return values.Count; } }

	public string Result { get { return Format(result); } }

	public string StatisticsMin { get { lock (values) return Format(values.Min); } }

	public string StatisticsMax { get { lock (values) return Format(values.Max); } }

	public string StatisticsAverage { get { lock (values) return Format(values.Average); } }

	public string StatisticsDeviation { get { lock (values) return Format(values.Deviation); } }

	/// <summary>
	/// Takes the edited channel, kind, scope and options; the statistics start again.
	/// </summary>
	public void Set(Channel2 channel, MeasurementBase strategy, MeasurementScope scope, HarmonicSettings settings, bool lowpass)
	{
		lock (syncRoot)
		{
			this.channel = channel;
			this.strategy = strategy;
			this.scope = scope;
			this.settings = new HarmonicSettings(settings ?? new HarmonicSettings());
			this.lowpass = lowpass;
		}
		Clear();
	}

	/// <summary>
	/// Starts the statistics again when the channel of that source index has gone.
	/// </summary>
	public void a(int signalSourceIndex)
	{
		if (channel.SourceIndex == signalSourceIndex && !channel.IsConnected)
			Clear();
	}

	public void Clear()
	{
		lock (values)
		{
			values.Clear();
			result = double.NaN;
		}
		OnChanged();
	}

	/// <summary>
	/// Measures the channel in a capture: its samples over the scope's span (spectrum
	/// measurements: the spectrum its view draws), the rulers and the trigger read from the view
	/// and device.
	/// </summary>
	public void Process(CaptureSignature capture)
	{
		bool spectral = strategy is SpectrumMeasurementCommon;
		GraphView graph = markers == null ? null : markers.GetGraphView();
		ChannelResult data;
		if (spectral)
		{
			// A spectrum kind reads its view's spectrum as drawn (its series' drawing: the band's bins,
			// in dB of the log unit's reference on the log scale).
			Series series = graph == null || graph.Spectrum == null ? null : graph.GetAxisSet().FindSeries(channel);
			IDrawable state = series == null ? null : series.RenderState();
			ResultDrawable drawn = (state is ProgressiveDataBlock ? ((ProgressiveDataBlock)state).Block : state) as ResultDrawable;
			data = drawn == null ? null : drawn.Result;
		}
		else
		{
			// A scope kind reads the channel's samples.
			data = channel.DataSource.a(capture) as ChannelResult;
		}
		float[] samples = data == null ? null : data.GetValues();
		if (samples == null || samples.Length == 0)
			return;
		IDeviceModel device = model.a();
		// The interval the capture was taken at, where it tells; else the device's. A spectrum's:
		// its bins' width, their values in volts.
		CaptureData captured = capture.a() as CaptureData;
		double interval = captured != null && captured.SampleSeconds > 0 ? captured.SampleSeconds : device.SamplingConfig.CurrentSamplingInterval.ToNanoseconds() * 1e-9;
		double noiseBandwidth = 1;
		if (spectral)
		{
			interval = graph.Spectrum.GetMaxFrequency() / (data.Indices.Maximum + 1.0);
			samples = data.Samples.Unit != EngineeringUnit.Decibel ? samples : Array.ConvertAll(samples, bin => graph.Spectrum.GetLogReference() * (float)Math.Pow(10, bin / 20));
			// The window the spectrum was taken through (over its 2·bins samples) spreads a tone's
			// power over its noise bandwidth, in bins: N·Σw²/(Σw)².
			float[] window = WindowFunctions.CreateWindow(2 * graph.Spectrum.GetNumBins(), graph.Spectrum.GetWindowType());
			noiseBandwidth = window.Length * window.Sum(w => w * w) / Math.Pow(window.Sum(), 2);
		}
		int trigger = (int)(samples.Length * device.TriggerConfig.CurrentPreTrigger / 100f);
		MarkerPair rulers = markers == null ? null : markers.PrimaryPair;
		double ruler1 = RulerPosition(rulers == null ? null : rulers.Line1());
		double ruler2 = RulerPosition(rulers == null ? null : rulers.Line2());
		// A time ruler reads in samples from the capture's start (the time axis' units); Calculate takes seconds from the trigger.
		if (!spectral)
		{
			ruler1 = (ruler1 - trigger) * interval;
			ruler2 = (ruler2 - trigger) * interval;
		}
		Add(Calculate(samples, interval, trigger, ruler1, ruler2, noiseBandwidth));
	}

	/// <summary>
	/// The value on one capture (spectrum measurements: on a spectrum, the interval its bins'
	/// width). Ruler positions are in the view's axis units (seconds from the trigger; spectrum
	/// views: hertz), NaN when not placed; noiseBandwidth: the spectrum window's, in bins.
	/// </summary>
	public double Calculate(float[] samples, double interval, int trigger, double ruler1, double ruler2, double noiseBandwidth = 1)
	{
		SpectrumMeasurementCommon spectral = strategy as SpectrumMeasurementCommon;
		if (spectral == null)
		{
			MeasurementCalculator.GetSpan(scope, samples.Length, ToIndex(ruler1, trigger, interval), ToIndex(ruler2, trigger, interval), trigger, out int first, out int last);
			return MeasurementCalculator.Calculate(strategy, samples, first, last, interval, settings.GetMeasurementThreshold());
		}
		return spectral.Calculate(scope, samples, interval, settings.GetHarmonicLevel(), settings.GetHarmonicArea(), ToBin(ruler1, interval), ToBin(ruler2, interval), noiseBandwidth);
	}

	/// <summary>
	/// Takes a value of a capture into the result and statistics, and its store for histograms.
	/// </summary>
	public void Add(double value)
	{
		if (double.IsNaN(value) || double.IsInfinity(value))
			return;
		float min, max;
		lock (values)
		{
			result = value;
			values.Add(value);
			min = (float)values.Min;
			max = (float)values.Max;
		}
		manager.MeasurementStore.AddMeasurement(TraceIndex, (int)scope, (float)value, 0, min, max);
		OnChanged();
	}

	private static double RulerPosition(AxisSample ruler)
	{
		return ruler != null && ruler.IsFloatValueSet() ? ruler.Data() : double.NaN;
	}

	private static int ToIndex(double position, int trigger, double interval)
	{
		return double.IsNaN(position) ? -1 : trigger + (int)Math.Round(position / interval);
	}

	private static int ToBin(double frequency, double binWidth)
	{
		return double.IsNaN(frequency) ? -1 : (int)Math.Round(frequency / binWidth);
	}

	private string Format(double value)
	{
		if (double.IsNaN(value))
			return string.Empty;
		switch (strategy.GetMeasurementName)
		{
			case "MeasurementBurnTime":
			case "MeasurementCycleTime":
			case "MeasurementHighPulseWidth":
			case "MeasurementLowPulseWidth":
			case "MeasurementRiseTime":
			case "MeasurementFallTime":
				return new UnitValue(value, EngineeringUnit.Seconds).ToString();
			case "MeasurementSpectrumFrequency":
			case "MeasurementFrequency":
				return new UnitValue(value, EngineeringUnit.Hertz).ToString();
			case "MeasurementRisingRate":
			case "MeasurementFallingRate":
				return new UnitValue(value, EngineeringUnit.Volts).ToString() + "/s";
			case "MeasurementEdgeCount":
				return value.ToString("0");
			case "MeasurementTotalPower":
				return value.ToString("0.000") + " V²";
			case "MeasurementTHDPercent":
			case "MeasurementDutyCycle":
			case "MeasurementOvershoot":
				return new UnitValue(value, EngineeringUnit.Percent).ToString();
			case "MeasurementTHD":
			case "MeasurementTHDN":
			case "MeasurementSFDR":
			case "MeasurementSINAD":
			case "MeasurementSNR":
			case "MeasurementIMD":
				return value.ToString("0.00") + " dB";
			case "MeasurementAreaUnderWaveForm":
				return new UnitValue(value, EngineeringUnit.Volts).ToString() + "s";
		}
		return new UnitValue(value, EngineeringUnit.Volts).ToString();
	}

	private void OnChanged()
	{
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Result)));
	}
}
