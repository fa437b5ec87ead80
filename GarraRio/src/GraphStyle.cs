/*
 * Holds the drawing settings for one graph target and routes channel data into a graph's series.
 * GraphStyle picks fixed widths, scale, frame, marker and renderer for thumbnail, print or screen
 * use, and derives tick length and label spacing from that scale. Its identity rests only on its
 * key. AxisDataRegistry reaches the series through the graph's id-keyed dictionary. Its static
 * helpers set the horizontal axis span and label scale from the sampling config, a spectrum or an
 * XY channel, then store each result as a series' render state. In sequence mode they merge
 * progressive blocks rather than replace them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal class GraphStyle
{
	private string key;
	private readonly ColourConfig coloursConfig;
	private readonly float lineWidth;
	private readonly float borderWidth;
	private readonly float axisLineWidth;
	private readonly float tickLength;
	private readonly float labelPadding;
	private readonly float labelGap;
	private readonly float titleGap;
	private bool showFrame;
	private readonly float scale;
	private TriangleMarker2 marker;
	private GraphRenderer renderer;
	private bool useBarbs;
	private LabelStyle[] labelStyles;
	private bool isPrint;
	private float widthScale;

	public GraphStyle(string key, ColourConfig coloursConfig, bool useBarbs, bool isPrint, bool isThumb)
	{
		this.key = key;
		this.coloursConfig = coloursConfig;
		this.isPrint = isPrint;
		// Thumbnail wins when both flags are set: it uses the print widths and printer renderer,
		// but no frame and the highlighted marker. The width getters return these fixed values
		// only when isPrint is true; a thumbnail built with isPrint false still reads its widths
		// from the colour config.
		if (isThumb)
		{
			scale = 1.0416666f;
			lineWidth = 0.33333334f;
			borderWidth = 0.5f;
			axisLineWidth = 0.33333334f;
			widthScale = 0.6666667f;
			showFrame = false;
			marker = TriangleMarker2.CreateHighlighted(coloursConfig);
			renderer = GraphRenderer.CreateForPrinter(this);
		}
		else if (isPrint)
		{
			scale = 1.0416666f;
			lineWidth = 0.33333334f;
			borderWidth = 0.5f;
			axisLineWidth = 0.33333334f;
			widthScale = 0.6666667f;
			showFrame = true;
			marker = TriangleMarker2.CreateSelected(coloursConfig);
			renderer = GraphRenderer.CreateForPrinter(this);
		}
		else
		{
			scale = 1f;
			lineWidth = 1f;
			borderWidth = 1f;
			axisLineWidth = 1f;
			widthScale = 1f;
			showFrame = false;
			marker = TriangleMarker2.CreateDefault(coloursConfig);
			renderer = GraphRenderer.CreateForScreen(this);
		}
		// Spacing follows the target's scale. At 1.0416666, tick length 5 becomes about 5.21,
		// padding 6.25, gap about 10.42 and title gap about 17.71; on screen they stay 5, 6, 10
		// and 17.
		tickLength = Scale(5f);
		labelPadding = Scale(6f);
		labelGap = Scale(10f);
		titleGap = Scale(17f);
		this.useBarbs = useBarbs;
	}

	private float Scale(float value)
	{
		return value * scale;
	}

	public Color BackgroundColour
	{
		get { return coloursConfig.Background; }
	}

	public float AxisLineWidth
	{
		get
		{
			// On screen the width comes from the colour config. The constructor's fixed value is
			// used only for print, and BorderWidth and ScaledWidth follow the same rule.
			if (!isPrint)
			{
				return coloursConfig.LineWidth;
			}
			return axisLineWidth;
		}
	}

	public float TickLength
	{
		get { return tickLength; }
	}

	public float BorderWidth
	{
		get
		{
			if (!isPrint)
			{
				return coloursConfig.BorderWidth;
			}
			return borderWidth;
		}
	}

	public float LabelPadding
	{
		get { return labelPadding; }
	}

	public float LabelGap
	{
		get { return labelGap; }
	}

	public Color GridColour
	{
		get { return coloursConfig.GridColour; }
	}

	public Color TextColour
	{
		get { return coloursConfig.TextColour; }
	}

	public float TitleGap
	{
		get { return titleGap; }
	}

	public TriangleMarker2 Marker
	{
		get { return marker; }
	}

	public GraphRenderer Renderer
	{
		get { return renderer; }
	}

	/// <summary>
	/// Hashing and equality use only the key, so two styles with the same key are equal whatever
	/// their other settings. A null key throws here.
	/// </summary>
	public override int GetHashCode()
	{
		return key.GetHashCode();
	}

	public override bool Equals(object obj)
	{
		if (this == obj)
		{
			return true;
		}
		GraphStyle other = obj as GraphStyle;
		if (other == null)
		{
			return false;
		}
		if (!object.Equals(key, other.key))
		{
			return false;
		}
		return true;
	}

	public Color AxisColour
	{
		get { return coloursConfig.AxisColour; }
	}

	public bool ShowFrame
	{
		get { return showFrame; }
	}

	public bool UseBarbs
	{
		get { return useBarbs; }
	}

	public ColourConfig ColoursConfig
	{
		get { return coloursConfig; }
	}

	public float ScaledWidth
	{
		get
		{
			if (!isPrint)
			{
				return coloursConfig.LineWidth;
			}
			return widthScale;
		}
	}

	internal class ColourWidth
	{
		public readonly Color Colour;
		public readonly float Width;

		public ColourWidth(Color colour, float width)
		{
			this.Colour = colour;
			this.Width = width;
		}
	}
}

internal class AxisDataRegistry
{
	private readonly GraphView graph;
	private readonly DeviceModelSelector deviceModelProxy;
	private AcquisitionState acquisitionState;
	private readonly ChannelManager viewChannelStore;

	public AxisDataRegistry(GraphView graphInner, DeviceModelSelector deviceModelProxy, ChannelManager viewChannelStore)
	{
		this.graph = graphInner;
		this.deviceModelProxy = deviceModelProxy;
		this.viewChannelStore = viewChannelStore;
	}

	#region Member Functions - API

	public AcquisitionState RenderProgress
	{
		get { return acquisitionState; }
		set { acquisitionState = value; }
	}

	public Dictionary<Guid, Series> AxisData
	{
		// The dictionary is read anew from the graph on every access, and AddAxisData and
		// RemoveAxisDataById act on whatever it returns.
		get { return graph.GetSeriesById(); }
	}

	/// <summary>
	/// The graph whose series the registry holds.
	/// </summary>
	public GraphView a()
	{
		return graph;
	}

	public void RedrawAll()
	{
		graph.SetInteractive(true);
	}

	public void AddAxisData(Guid key, IChannelSource source, AppearanceProxy appearanceProxy)
	{
		Series series;
		// A key that is already present is left alone, so adding twice keeps the first series.
		if (!this.AxisData.TryGetValue(key, out series))
		{
			series = new Series(key, deviceModelProxy, source, appearanceProxy);
			this.AxisData.Add(key, series);
		}
	}

	public void RemoveAxisDataById(Guid key)
	{
		this.AxisData.Remove(key);
	}

	// Seems to replace the data in the data set with latest from model.
	private void SetData(Guid key, IDrawable data)
	{
		if (deviceModelProxy.CurrentModel == null)
		{
			// Model not loaded yet, so no data to set.
			return;
		}

		bool useProgressiveBlockMode = deviceModelProxy.CurrentModel.a().SamplingConfig.UseProgressiveBlockMode;
		bool isSpectralMode = acquisitionState != null && acquisitionState.IsSpectralEnabled;
		bool isSequenceMode = StateNotifier.Default.Flag;
		bool isRunning = acquisitionState == null || acquisitionState.IsRunning;

		// The data replaces the render state outright unless all of these hold: sequence mode is
		// on, spectral mode is off, the data is a ProgressiveDataBlock, progressive block mode is
		// configured, acquisition is running (or no state is set), and the series already has a
		// render state.
		if (!isSequenceMode || isSpectralMode || !(data is ProgressiveDataBlock) || !useProgressiveBlockMode || !isRunning || this.AxisData[key].RenderState() == null)
		{
			this.AxisData[key].SetRenderState(data);
			return;
		}

		MergedDataBlock oldData = this.AxisData[key].RenderState() as MergedDataBlock;
		// The merge base is the source of any existing merged block, so merges never nest. Each
		// new progressive block replaces the previous one over the same base.
		this.AxisData[key].SetRenderState(new MergedDataBlock(oldData != null ? oldData.Source : this.AxisData[key].RenderState(), data));
	}

	public void UpdateGraph()
	{
		// With no dictionary there is nothing to hand to the graph.
		if (this.AxisData == null)
		{
			return;
		}

		graph.SetDrawables(this.AxisData, this.AxisData.Values);
	}

	/// <summary>
	/// The channel's samples become the drawing of the series showing it; a block of a progressive
	/// acquisition is drawn over the data already shown. An XY view draws them against its selected
	/// channel's samples, which it does not draw itself.
	/// </summary>
	public static void AddChannelResult(AxisDataRegistry registry, AcquisitionResult result, Channel2 channel)
	{
		ChannelResult samples = result.Data as ChannelResult;
		if (samples == null)
		{
			return;
		}
		// Only the first series fed by this channel is handled; every path inside returns after
		// it.
		foreach (Series series in registry.AxisData.Values)
		{
			if (series.IsSourceOf(channel))
			{
				Channel2 xChannel = registry.graph.LabelStyles.GetViewType() == Velbebex.GarraRio.ViewType.XY ? registry.viewChannelStore.GetSelectedChannel() : null;
				if (series.IsSourceOf(xChannel))
				{
					return;
				}
				// On a time axis the span is the configured sample count; otherwise it is the
				// highest index plus one, so indices up to 1023 give 1024.
				registry.graph.GetAxisSet().TimeAxisView().Transform.SetSpan(registry.graph.IsTimeAxisInstance() ? registry.deviceModelProxy.CurrentModel.a().SamplingConfig.CurrentNumSamples : samples.Indices.Maximum + 1);
				if (registry.graph.IsTimeAxisInstance())
				{
					// The label scale is seconds per sample: an 8 ns interval gives 8e-9.
					registry.graph.GetAxisSet().TimeAxisView().LabelScale = registry.deviceModelProxy.CurrentModel.a().SamplingConfig.CurrentSamplingInterval.ToNanoseconds() * 1e-9;
				}
				else if (registry.graph.Spectrum != null)
				{
					// A spectrum's bins span its band: the axis reads hertz.
					registry.graph.GetAxisSet().TimeAxisView().LabelScale = registry.graph.Spectrum.GetMaxFrequency() / (samples.Indices.Maximum + 1.0);
				}
				ChannelResult xSamples = xChannel == null ? null : xChannel.GetData(result.Header) as ChannelResult;
				if (xSamples != null)
				{
					// The horizontal axis spans the selected channel's range (±volts, probe-scaled).
					float range = registry.deviceModelProxy.CurrentModel.a().ChannelConfig(xChannel.SourceIndex).ProbeRange.ScaledRange.Max.GetValueOrDefault();
					// A range of 5 passes span 10 and start -5, matching the ±5 described above.
					// Label scale 1 leaves values unscaled.
					registry.graph.GetAxisSet().TimeAxisView().Transform.SetSpan(2 * range, -range);
					registry.graph.GetAxisSet().TimeAxisView().LabelScale = 1;
				}
				// A persistence view's series keeps one renderer that takes every capture at full scale ±1.
				if (registry.graph.GetLiveDisplayEnabled() && series.Range() > 0f)
				{
					// An existing render state that is a BaseRenderer is reused, so persistence
					// builds up across captures. Otherwise the persistence mode picks a decay or
					// shaded-line renderer.
					BaseRenderer renderer = series.RenderState() as BaseRenderer;
					if (renderer == null)
					{
						PersistanceConfig config = registry.graph.Persistance;
						renderer = config.GetPersistanceMode() == Velbebex.GarraRio.Persistance.PersistanceMode.TimeDecay ? (BaseRenderer)new DecayRenderer(config, channel.DataSource, null, null) : new ShadedLineRenderer(config, channel.DataSource, null, null);
					}
					// The values are cloned before being divided by the series range, so the
					// result's array is not written. With range 2, a sample of 1.5 becomes 0.75.
					float[] scaled = (float[])samples.GetValues().Clone();
					for (int i = 0; i < scaled.Length; i++)
					{
						scaled[i] /= series.Range();
					}
					renderer.Update(new ChannelResult(new NonEquidistantArray(scaled, samples.Samples.Unit), samples.Indices, samples.BufferIndex), DateTime.Now);
					// A renderer is not a ProgressiveDataBlock, so SetData stores it outright.
					registry.SetData(series.Id(), renderer);
					return;
				}
				IDrawable drawable = new ResultDrawable(samples, xSamples == null ? null : xSamples.GetValues());
				// Wrapping the drawable is what lets SetData merge it with data already shown.
				if (registry.acquisitionState != null && registry.acquisitionState.IsProgressive)
				{
					drawable = new ProgressiveDataBlock(drawable);
				}
				registry.SetData(series.Id(), drawable);
				return;
			}
		}
	}

	public static void BroadcastDataBlock(AxisDataRegistry registry, IDrawable data)
	{
		Guid guid;
		// A time axis spans the capture as the analog graph's does, so the two line up.
		if (registry.graph.IsTimeAxisInstance())
		{
			registry.graph.GetAxisSet().TimeAxisView().Transform.SetSpan(registry.deviceModelProxy.CurrentModel.a().SamplingConfig.CurrentNumSamples);
			registry.graph.GetAxisSet().TimeAxisView().LabelScale = registry.deviceModelProxy.CurrentModel.a().SamplingConfig.CurrentSamplingInterval.ToNanoseconds() * 1e-9;
		}
		foreach (Series series in registry.AxisData.Values)
		{
			guid = series.Id();
			// Every series gets the same block, each through SetData's merge rule.
			registry.SetData(guid, data);
		}
	}
	#endregion
}
