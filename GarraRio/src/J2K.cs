/*
 * Holds harmonic-analysis settings and persistence display settings, builds persistence grids from
 * drawn waveform samples, finds level crossings in sample arrays, and keeps a registry of
 * measurement prototypes. The renderers read PersistanceConfig through their shared settings field
 * and rebuild their intensity lookup tables only when Saturation or MinIntensity differ from the
 * values cached at the last rebuild. Every shown renderer method that touches the grids or tables
 * holds the syncRoot lock. The public CrossingFinder methods pick a threshold, either given or
 * taken as the midpoint of a range, then filter the crossing indices they get back.
 * MeasurementRegistry hands out new measurement instances that it creates from its stored
 * prototypes.
 */
using System;

using Velbebex.GarraRio.Persistance;

/// <summary>
/// Mutable holder for nine harmonic-analysis values with plain get/set pairs. The setters accept
/// any value without range checks.
/// </summary>
internal class HarmonicSettings
{
	private int harmonicLevel;

	private int harmonicArea;

	private double frequencyCutoff;

	private int frequencyFilterSize;

	private double noiseFloorCutoff;

	private float measurementThreshold;

	private bool filterActive;

	private bool overrideFundamentalActive;

	private int measurementMaxSpreadAroundRuler;

	/// <summary>
	/// Defaults used when nothing else is supplied: level 8, area 5, cutoff 0.1, filter size 30,
	/// noise floor -100, filter off, fundamental override on, threshold 20, spread 5.
	/// </summary>
	public HarmonicSettings()
	{
		harmonicLevel = 8;
		harmonicArea = 5;
		frequencyCutoff = 0.1;
		frequencyFilterSize = 30;
		noiseFloorCutoff = -100;
		filterActive = false;
		overrideFundamentalActive = true;
		measurementThreshold = 20;
		measurementMaxSpreadAroundRuler = 5;
	}

	/// <summary>
	/// Copies all nine fields from another instance, so later changes to either object do not
	/// affect the other. A null argument throws NullReferenceException at the first read.
	/// </summary>
	public HarmonicSettings(HarmonicSettings settings)
	{
		harmonicLevel = settings.GetHarmonicLevel();
		harmonicArea = settings.harmonicArea;
		frequencyCutoff = settings.frequencyCutoff;
		frequencyFilterSize = settings.frequencyFilterSize;
		noiseFloorCutoff = settings.noiseFloorCutoff;
		filterActive = settings.filterActive;
		overrideFundamentalActive = settings.overrideFundamentalActive;
		measurementThreshold = settings.measurementThreshold;
		measurementMaxSpreadAroundRuler = settings.measurementMaxSpreadAroundRuler;
	}

	public int GetHarmonicLevel()
	{
		return harmonicLevel;
	}

	public void SetHarmonicLevel(int value)
	{
		harmonicLevel = value;
	}

	public int GetHarmonicArea()
	{
		return harmonicArea;
	}

	public void SetHarmonicArea(int value)
	{
		harmonicArea = value;
	}

	public double GetFrequencyCutoff()
	{
		return frequencyCutoff;
	}

	public void SetFrequencyCutoff(double value)
	{
		frequencyCutoff = value;
	}

	public int GetFrequencyFilterSize()
	{
		return frequencyFilterSize;
	}

	public void SetFrequencyFilterSize(int value)
	{
		frequencyFilterSize = value;
	}

	public double GetNoiseFloorCutoff()
	{
		return noiseFloorCutoff;
	}

	public void SetNoiseFloorCutoff(double value)
	{
		noiseFloorCutoff = value;
	}

	public bool GetFilterActive()
	{
		return filterActive;
	}

	public void SetFilterActive(bool value)
	{
		filterActive = value;
	}

	public bool GetOverrideFundamentalActive()
	{
		return overrideFundamentalActive;
	}

	public void SetOverrideFundamentalActive(bool value)
	{
		overrideFundamentalActive = value;
	}

	public float GetMeasurementThreshold()
	{
		return measurementThreshold;
	}

	public void SetMeasurementThreshold(float value)
	{
		measurementThreshold = value;
	}

	public int GetMeasurementMaxSpreadAroundRuler()
	{
		return measurementMaxSpreadAroundRuler;
	}

	public void SetMeasurementMaxSpreadAroundRuler(int value)
	{
		measurementMaxSpreadAroundRuler = value;
	}

	/// <summary>
	/// Key strings for the nine settings. Their casing is mixed: the last two are camel case and
	/// the rest are lower case, so use these fields rather than retyping the literals.
	/// </summary>
	public static string HarmonicLevelKey = "harmoniclevel";

	public static string HarmonicAreaKey = "harmonicarea";

	public static string FrequencyCutoffKey = "frequencycutoff";

	public static string FrequencyFilterSizeKey = "frequencyfiltersize";

	public static string FilterActiveKey = "filteractive";

	public static string NoiseFloorCutoffKey = "noisefloorcutoff";

	public static string OverrideFundamentalActiveKey = "overridefundimentalactive";

	public static string MeasurementThresholdKey = "measurementThreshold";

	public static string MeasurementMaxSpreadAroundRulerKey = "measurementMaxSpreadAroundRuler";
}

internal abstract partial class BaseRenderer
{
	/// <summary>
	/// Lock object taken by every shown method that reads or replaces the grids or lookup tables.
	/// Monitor locks are reentrant, so ClearData can call GetCellCount while it already holds this
	/// lock.
	/// </summary>
	protected readonly object syncRoot;

	protected readonly PersistanceConfig settings;

	/// <summary>
	/// First dimension of the intensity and density grids; GetCellCount gives the second.
	/// </summary>
	protected readonly int rowCount;

	private readonly int columnsPerDivision;

	protected int sampleCount;

	private readonly DataSource dataSource;

	/// <summary>
	/// Upper bound used by IsWithinSampleLimit.
	/// </summary>
	protected uint sampleLimit;

	protected readonly int bufferHeight;

	private readonly float scaleFactor;

	protected DataBlock lastData;

	/// <summary>
	/// Chooses the draw path in DoUpdate: when true the incoming data is cast to
	/// ScaledChannelResult and drawn from X/Y arrays, otherwise it is cast to ChannelResult and
	/// drawn with an offset.
	/// </summary>
	protected bool useAlternateData;

	public abstract RenderData Data {
		get;
	}

	protected abstract void ClearData();

	protected abstract void DoUpdate(IBufferIndexSet transformedData, DateTime timeStamp, int offset);

	/// <summary>
	/// Second grid dimension, computed as columnsPerDivision times bufferHeight. For example, 10
	/// columns per division and a buffer height of 100 give 1000 cells per row.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public int GetCellCount()
	{
		int result;
		lock (syncRoot) {
			result = columnsPerDivision * bufferHeight;
		}

		return result;
	}

	/// <summary>
	/// Inclusive test: with sampleLimit 1000, a max of 1000 returns true and 1001 returns false.
	/// </summary>
	public bool IsWithinSampleLimit(uint max)
	{
		bool result;
		lock (syncRoot) {
			result = max <= sampleLimit;
		}

		return result;
	}
}

internal partial class DecayRenderer : BaseRenderer
{
	/// <summary>
	/// Per-cell value that DrawLine raises to the drawn value but never lowers. The intensityLookup
	/// table turns these values into output bytes.
	/// </summary>
	private ushort[,] intensity;

	/// <summary>
	/// Set to 1 for each cell that DrawLine writes. The flag is cleared only when ClearData
	/// replaces the array.
	/// </summary>
	private ushort[,] hitMask;

	private DateTime lastUpdate;

	private DecayRenderer.ChannelDrawHandler drawChannel;

	private DecayRenderer.ScaledDrawHandler drawScaled;

	private bool clearPending;

	/// <summary>
	/// Has 65536 entries so that any ushort intensity can index it directly without a range check.
	/// </summary>
	private readonly byte[] intensityLookup;

	/// <summary>
	/// Saturation and MinIntensity from the last rebuild. UpdateIntensityLookup skips the rebuild
	/// while both still match the settings.
	/// </summary>
	private short lastSaturation;

	private short lastMinIntensity;

	/// <summary>
	/// Copied once from config.DecayTicks because the field is readonly, so later changes to the
	/// config do not move the ramp end of this renderer's table.
	/// </summary>
	private readonly ushort decayTicks;

	/// <summary>
	/// Order matters: the grids are created first, then the lookup array is allocated before
	/// UpdateIntensityLookup fills it. Scatter line drawing selects scatter handlers for both data
	/// paths; every other mode selects line handlers.
	/// </summary>
	public DecayRenderer(PersistanceConfig config, ChannelSource channel, DataSource filterManager, Channel2 alternateXAxis) : base(config, channel, filterManager, alternateXAxis)
	{
		lastUpdate = DateTime.MinValue;
		decayTicks = (ushort)config.DecayTicks;
		ClearData();
		intensityLookup = new byte[65536];
		// -1 makes the first UpdateIntensityLookup rebuild unless Saturation is itself -1.
		lastSaturation = -1;
		UpdateIntensityLookup();
		if (config.GetLineDrawing() == Velbebex.GarraRio.Persistance.LineDrawing.Scatter) {
			drawScaled = new DecayRenderer.ScaledDrawHandler(DrawScatter);
			drawChannel = new DecayRenderer.ChannelDrawHandler(DrawScatter);
		} else {
			drawScaled = new DecayRenderer.ScaledDrawHandler(DrawLines);
			drawChannel = new DecayRenderer.ChannelDrawHandler(DrawLines);
		}
	}

	protected override void ClearData()
	{
		lock (syncRoot) {
			intensity = new ushort[rowCount, GetCellCount()];
			hitMask = new ushort[rowCount, GetCellCount()];
		}
	}

	/// <summary>
	/// Builds a linear ramp from entry 2 up to decayTicks and sets every entry from decayTicks
	/// onward to 255. For example, Saturation 50 gives tan(pi/4) = 1; with 5000 ticks, entry 2500
	/// is 255*2500/5000 = 127.5, which truncates to 127, and entry 4999 is 254. Saturation 100
	/// makes the tangent huge, so every ramp entry clamps to 255.
	/// </summary>
	private unsafe void UpdateIntensityLookup()
	{
		lock (syncRoot) {
			if (lastSaturation != settings.Saturation || lastMinIntensity != settings.MinIntensity) {
				// Integer percentage of 255: a MinIntensity of 50 gives 12750/100 = 127. Ramp
				// entries below this floor are raised to it.
				var minimum = (byte)(255 * settings.MinIntensity / 100);
				// Entry 1 is 0 when the persistence mode is the enum's zero value; otherwise it
				// gets the floor.
				var first = settings.GetPersistanceMode() == default(PersistanceMode) ? (byte)0 : minimum;
				intensityLookup[0] = 0;
				intensityLookup[1] = first;
				for (var i = 2; i < decayTicks; i++) {
					intensityLookup[i] = (byte)Math.Min(255, Math.Max(minimum, 255 * i * Math.Tan(Math.PI * settings.Saturation / 200) / decayTicks));
				}

				// Pins the array so the native call can fill entries decayTicks through 65535 with
				// 255 in one pass.
				fixed (byte* table = intensityLookup) {
					ipp.sp.Velbebex_ippsSet_8u((byte)255, table + decayTicks, intensityLookup.Length - decayTicks);
				}

				lastSaturation = settings.Saturation;
				lastMinIntensity = settings.MinIntensity;
			}
		}
	}

	/// <summary>
	/// The first call only seeds lastUpdate, so it applies no decay. Later calls decay by the whole
	/// milliseconds elapsed, or clear everything if a clear is pending, and then draw the new data.
	/// The transformedData argument must be the type that useAlternateData expects, or the cast
	/// throws InvalidCastException.
	/// </summary>
	protected override void DoUpdate(IBufferIndexSet transformedData, DateTime timeStamp, int offset)
	{
		lock (syncRoot) {
			if (lastUpdate == DateTime.MinValue) {
				lastUpdate = timeStamp;
			}

			if (clearPending) {
				ResetDecay(null);
				ClearData();
			} else {
				// Elapsed time is counted in whole milliseconds, since one millisecond is 10000
				// ticks. Gaps above 32767 ms are held at 32767 so the value fits in a short.
				var elapsed = (short)Math.Min(short.MaxValue, (timeStamp.Ticks - lastUpdate.Ticks) / 10000);
				// lastUpdate moves only when at least 1 ms has passed, so shorter gaps add up
				// until they reach a full millisecond. The fraction is dropped once decay runs: a
				// gap of 15000 ticks decays by 1 ms and loses the other 5000 ticks. A timestamp
				// earlier than lastUpdate gives an elapsed value of 0 or less, so nothing happens.
				if (elapsed > 0) {
					ApplyDecay(elapsed);
					lastUpdate = timeStamp;
				}
			}

			if (useAlternateData) {
				drawScaled(((ScaledChannelResult)(object)transformedData).GetXValues(), ((ScaledChannelResult)(object)transformedData).GetYValues());
			} else {
				drawChannel(((ChannelResult)(object)transformedData).GetValues(), offset);
			}

			// Reset only after the grids have been cleared and the new frame drawn, all inside the
			// lock.
			clearPending = false;
		}
	}

	private static void Swap<T>(ref T a, ref T b)
	{
		var temp = a;
		a = b;
		b = temp;
	}

	/// <summary>
	/// Integer line stepping along the longer axis, writing each visited cell. Example from (0,0)
	/// to (4,2): deltaX 4, deltaY 2, starting error 2. The loop writes (0,0), (1,0), (2,1) and
	/// (3,1) but not the end point, because it stops before x1. If both points are equal, nothing
	/// is written. There is no bounds check, so coordinates outside the grid throw
	/// IndexOutOfRangeException.
	/// </summary>
	private void DrawLine(ushort val, int x0, int x1, int y0, int y1)
	{
		lock (syncRoot) {
			var steep = Math.Abs(y1 - y0) > Math.Abs(x1 - x0);
			// For steep lines the axes are swapped so that x always advances by one cell per step.
			if (steep) {
				Swap(ref x0, ref y0);
				Swap(ref x1, ref y1);
			}

			// Ordering the ends lets one ascending loop handle both directions; yStep keeps the
			// original slope sign.
			if (x0 > x1) {
				Swap(ref x0, ref x1);
				Swap(ref y0, ref y1);
			}

			var deltaX = x1 - x0;
			var deltaY = Math.Abs(y1 - y0);
			var error = deltaX / 2;
			var y = y0;
			var yStep = y0 < y1 ? 1 : -1;
			for (var x = x0; x < x1; x++) {
				// The steep branch indexes [y, x] to undo the earlier axis swap, so both branches
				// address the cell in the caller's (x, y) order.
				if (steep) {
					// Keeps the larger value, so a dimmer trace crossing a brighter cell does not
					// lower it.
					if (intensity[y, x] < val) {
						intensity[y, x] = val;
					}

					hitMask[y, x] = 1;
				} else {
					if (intensity[x, y] < val) {
						intensity[x, y] = val;
					}

					hitMask[x, y] = 1;
				}

				error -= deltaY;
				if (error < 0) {
					y += yStep;
					error += deltaX;
				}
			}
		}
	}
}

internal partial class ShadedLineRenderer : BaseRenderer
{
	/// <summary>
	/// Grid of cell values indexed by row and cell, replaced by ClearData; hasData is reset to
	/// false at the same time.
	/// </summary>
	private ushort[,] density;

	protected int columnCount;

	private bool hasData;

	private ShadedLineRenderer.DrawHandler drawChannel;

	private ShadedLineRenderer.ScaledDrawHandler drawScaled;

	/// <summary>
	/// Has 32768 entries, one more than the largest half-length of 32767 that a ushort can give, so
	/// ramp indices always stay in bounds.
	/// </summary>
	private byte[] intensityLookup;

	/// <summary>
	/// Starts at 0, so the first UpdateIntensityLookup with a nonzero length always rebuilds the
	/// table.
	/// </summary>
	private ushort lookupLength;

	private short lastSaturation;

	private byte lastMinIntensity;

	/// <summary>
	/// The line drawing mode picks scatter or lines only for channel data; scaled X/Y data is
	/// always drawn as scatter.
	/// </summary>
	public ShadedLineRenderer(PersistanceConfig config, ChannelSource channel, DataSource filterManager, Channel2 alterenateXAxis) : base(config, channel, filterManager, alterenateXAxis)
	{
		ClearData();
		lastSaturation = -1;
		if (config.GetLineDrawing() == Velbebex.GarraRio.Persistance.LineDrawing.Scatter) {
			drawChannel = new DrawHandler(DrawScatter);
		} else {
			drawChannel = new DrawHandler(DrawLines);
		}

		drawScaled = new ScaledDrawHandler(DrawScatter);
		intensityLookup = new byte[32768];
	}

	protected override void ClearData()
	{
		lock (syncRoot) {
			density = new ushort[rowCount, GetCellCount()];
			hasData = false;
		}
	}

	/// <summary>
	/// Rebuilds when the length, Saturation or MinIntensity changes. The ramp spans the first half
	/// of newLength, and entries from that half onward are 255. Example: newLength 1000 gives 500,
	/// and Saturation 50 gives a step of 255/500 = 0.51, so entry 250 becomes 127.5 + 0.5 = 128. A
	/// newLength of 0 or 1 halves to 0, so the ramp loop is skipped and every entry but 0 is 255.
	/// </summary>
	private void UpdateIntensityLookup(ushort newLength)
	{
		lock (syncRoot) {
			if (lookupLength != newLength || lastSaturation != settings.Saturation || lastMinIntensity != settings.MinIntensity) {
				lookupLength = newLength;
				newLength /= 2;
				var step = 255 * Math.Tan(Math.PI * settings.Saturation / 200) / newLength;
				for (var i = 1; i < newLength; i++) {
					// Adds 0.5 before truncating, so values are rounded rather than cut off.
					// Values below the MinIntensity percentage of 255 are raised to it.
					intensityLookup[i] = (byte)Math.Max((byte)(255 * settings.MinIntensity / 100), Math.Min(255, i * step + 0.5));
				}

				for (var j = newLength; j < intensityLookup.Length; j++) {
					intensityLookup[j] = 255;
				}

				// Entry 0 is set last so a zero value always maps to 0, even when the fill loop or
				// the floor has written that entry.
				intensityLookup[0] = 0;
				lastSaturation = settings.Saturation;
				lastMinIntensity = settings.MinIntensity;
			}
		}
	}
}

internal partial class PersistanceConfig
{
	private LineDrawing lineDrawing;

	private ColorScheme colorScheme;

	private BackgroundColour backgroundColour;

	private DataHold dataHold;

	private short saturation;

	private short decayTicks;

	private byte minIntensity;

	private PersistanceMode persistanceMode;

	private PersistancePreset preset;

	private readonly CaptureWindow2 deviceModelAdapters;

	/// <summary>
	/// The first assignments are partly overwritten by the DigitalColor preset. The effective
	/// defaults are ConstantDensity drawing, Color scheme, Black background, DecayTimeout hold,
	/// Frequency mode, Saturation 50, DecayTicks 5000 and MinIntensity 0.
	/// </summary>
	public PersistanceConfig(CaptureWindow2 deviceModelAdapters)
	{
		lineDrawing = LineDrawing.Scatter;
		colorScheme = ColorScheme.Phosphor;
		backgroundColour = BackgroundColour.UserPref;
		dataHold = DataHold.DecayTimeout;
		saturation = 50;
		decayTicks = 5000;
		minIntensity = 0;
		persistanceMode = PersistanceMode.TimeDecay;
		SetPersistancePreset(PersistancePreset.DigitalColor);
		this.deviceModelAdapters = deviceModelAdapters;
	}

	/// <summary>
	/// Copies the nine display fields without raising Changed. deviceModelAdapters is not copied,
	/// so on a copy or a Clone GetDataModelAdapters returns null.
	/// </summary>
	public PersistanceConfig(PersistanceConfig config)
	{
		lineDrawing = config.lineDrawing;
		colorScheme = config.colorScheme;
		backgroundColour = config.backgroundColour;
		dataHold = config.dataHold;
		saturation = config.saturation;
		decayTicks = config.decayTicks;
		minIntensity = config.minIntensity;
		persistanceMode = config.persistanceMode;
		preset = config.preset;
	}

	/// <summary>
	/// Every setter calls this only when the stored value actually changes, so setting the same
	/// value again raises nothing.
	/// </summary>
	private void OnChanged()
	{
		if (Changed != null) {
			Changed();
		}
	}

	public PersistanceConfig Clone()
	{
		return new PersistanceConfig(this);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public LineDrawing GetLineDrawing()
	{
		return lineDrawing;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLineDrawing(LineDrawing value)
	{
		if (lineDrawing != value) {
			lineDrawing = value;
			OnChanged();
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ColorScheme GetColorScheme()
	{
		return colorScheme;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetColorScheme(ColorScheme value)
	{
		if (colorScheme != value) {
			colorScheme = value;
			OnChanged();
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public BackgroundColour GetBackgroundColour()
	{
		return backgroundColour;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetBackgroundColour(BackgroundColour value)
	{
		if (backgroundColour != value) {
			backgroundColour = value;
			OnChanged();
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public DataHold GetDataHoldMode()
	{
		return dataHold;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetDataHold(DataHold value)
	{
		if (dataHold != value) {
			dataHold = value;
			OnChanged();
		}
	}

	public short Saturation {
		get {
			return saturation;
		}
		set {
			// 0 is stored as 1. With 0, the renderers' tan(0) would make every ramp entry fall to
			// the MinIntensity floor.
			if (value == 0) {
				value = 1;
			}

			if (saturation != value) {
				saturation = value;
				OnChanged();
			}
		}
	}

	public short DecayTicks {
		get {
			return decayTicks;
		}
		set {
			if (decayTicks != value) {
				decayTicks = value;
				OnChanged();
			}
		}
	}

	public byte MinIntensity {
		get {
			return minIntensity;
		}
		set {
			if (minIntensity != value) {
				minIntensity = value;
				OnChanged();
			}
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PersistanceMode GetPersistanceMode()
	{
		return persistanceMode;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetPersistanceMode(PersistanceMode value)
	{
		if (persistanceMode != value) {
			persistanceMode = value;
			OnChanged();
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PersistancePreset GetPreset()
	{
		return preset;
	}

	/// <summary>
	/// Named presets apply five settings through their setters, so each value that actually changes
	/// raises its own Changed notification. Advanced stores only the preset and leaves the other
	/// settings as they are. Any value not listed throws ArgumentOutOfRangeException.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void SetPersistancePreset(PersistancePreset value)
	{
		preset = value;
		switch (value) {
			case PersistancePreset.AnalogIntensity:
				SetLineDrawing(LineDrawing.PhosphorEmulation);
				SetColorScheme(ColorScheme.Phosphor);
				SetBackgroundColour(BackgroundColour.UserPref);
				SetDataHold(DataHold.DecayTimeout);
				SetPersistanceMode(PersistanceMode.TimeDecay);
				break;
			case PersistancePreset.DigitalColor:
				SetLineDrawing(LineDrawing.ConstantDensity);
				SetColorScheme(ColorScheme.Color);
				SetBackgroundColour(BackgroundColour.Black);
				SetDataHold(DataHold.DecayTimeout);
				SetPersistanceMode(PersistanceMode.Frequency);
				break;
			default:
				throw new ArgumentOutOfRangeException("value");
			case PersistancePreset.Advanced:
				break;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CaptureWindow2 GetDataModelAdapters()
	{
		return deviceModelAdapters;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool AreNotEqual(PersistanceConfig config, object obj)
	{
		return !AreEqual(config, obj);
	}

	/// <summary>
	/// A null config equals only a null object; otherwise the result is whatever Equals returns.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static bool AreEqual(PersistanceConfig config, object obj)
	{
		if (config == null) {
			return obj == null;
		}

		return config.Equals(obj);
	}

	public override int GetHashCode()
	{
		return lineDrawing.GetHashCode() ^ colorScheme.GetHashCode() ^ backgroundColour.GetHashCode() ^ dataHold.GetHashCode() ^ saturation ^ decayTicks ^ minIntensity ^ persistanceMode.GetHashCode();
	}

	/// <summary>
	/// Requires exactly the same runtime type. Compares drawing, scheme, background, hold,
	/// DecayTicks and mode; Saturation, MinIntensity and preset are not compared.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (obj == null || GetType() != obj.GetType()) {
			return false;
		}

		var other = (PersistanceConfig)obj;
		return lineDrawing == other.lineDrawing && colorScheme == other.colorScheme && backgroundColour == other.backgroundColour && dataHold == other.dataHold && decayTicks == other.decayTicks && persistanceMode == other.persistanceMode;
	}
}

/// <summary>
/// Crossing indices come from a single scan in FindThresholdCrossings; the public methods choose
/// the threshold and filter the indices to a range.
/// </summary>
internal static class CrossingFinder
{
	/// <summary>
	/// Returns crossings of the range midpoint whose indices lie from minimum to maximum inclusive.
	/// The indices stay absolute positions in data and are not shifted by minimum.
	/// </summary>
	public static void FindPeakIndices(int minimum, int maximum, float[] data, out int[] crossovers)
	{
		var crossoverList = new System.Collections.ArrayList();
		FindMidpointCrossings(minimum, maximum, data, out crossovers, out var _, out int[] _);
		if (crossovers != null) {
			for (var i = 0; i < crossovers.Length; i++) {
				if (crossovers[i] >= minimum && crossovers[i] <= maximum) {
					crossoverList.Add(crossovers[i]);
				}
			}
		}

		crossovers = (int[])crossoverList.ToArray(typeof(int));
	}

	/// <summary>
	/// A threshold of exactly 0 means the midpoint of the range is used instead. Each list keeps
	/// indices above minimum and up to maximum, then subtracts minimum: with minimum 100 and
	/// maximum 200, crossing 150 becomes 50, 200 becomes 100, and 100 is dropped.
	/// </summary>
	public static void CollectOffsetCrossings(float threshold, int minimum, int maximum, float[] data, out int[] thresholdCrossovers, out int[] risingCrossovers, out int[] fallingCrossovers)
	{
		var ThresholdCrossoversList = new System.Collections.ArrayList();
		var RisingCrossoversList = new System.Collections.ArrayList();
		var FallingCrossoversList = new System.Collections.ArrayList();
		if (threshold != 0) {
			FindThresholdCrossings(threshold, data, out thresholdCrossovers, out risingCrossovers, out fallingCrossovers);
		} else {
			FindMidpointCrossings(minimum, maximum, data, out thresholdCrossovers, out risingCrossovers, out fallingCrossovers);
		}

		for (var i = 0; i < thresholdCrossovers.Length; i++) {
			if (thresholdCrossovers[i] > minimum && thresholdCrossovers[i] <= maximum) {
				ThresholdCrossoversList.Add(thresholdCrossovers[i] - minimum);
			}
		}

		for (var j = 0; j < risingCrossovers.Length; j++) {
			if (risingCrossovers[j] > minimum && risingCrossovers[j] <= maximum) {
				RisingCrossoversList.Add(risingCrossovers[j] - minimum);
			}
		}

		for (var k = 0; k < fallingCrossovers.Length; k++) {
			if (fallingCrossovers[k] > minimum && fallingCrossovers[k] <= maximum) {
				FallingCrossoversList.Add(fallingCrossovers[k] - minimum);
			}
		}

		thresholdCrossovers = (int[])ThresholdCrossoversList.ToArray(typeof(int));
		risingCrossovers = (int[])RisingCrossoversList.ToArray(typeof(int));
		fallingCrossovers = (int[])FallingCrossoversList.ToArray(typeof(int));
	}

	public static void FindCrossingsInRange(int minimum, int maximum, float[] data, out int[] risingCrossovers, out int[] fallingCrossovers)
	{
		FindMidpointCrossings(minimum, maximum, data, out int[] _, out risingCrossovers, out fallingCrossovers);
	}

	public static void FindCrossingsAroundLevel(float threshold, float[] data, out int[] risingCrossovers, out int[] fallingCrossovers)
	{
		FindThresholdCrossings(threshold, data, out int[] _, out risingCrossovers, out fallingCrossovers);
	}

	/// <summary>
	/// Only samples minimum through maximum set the midpoint (maximum - minimum + 1 values), but
	/// the whole array is scanned for crossings. For example, a range spanning -1 to 3 gives a
	/// threshold of 1. A minimum outside data throws IndexOutOfRangeException.
	/// </summary>
	private static unsafe void FindMidpointCrossings(int minimum, int maximum, float[] data, out int[] midpointCrossovers, out int[] risingCrossovers, out int[] fallingCrossovers)
	{
		float lowest, highest;
		fixed (float* start = &data[minimum]) {
			ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsMinMax_32f(start, maximum - minimum + 1, &lowest, &highest));
		}

		FindThresholdCrossings((highest + lowest) / 2, data, out midpointCrossovers, out risingCrossovers, out fallingCrossovers);
	}

	/// <summary>
	/// Keeps one above/below state that starts from data[0] and records an index only when a sample
	/// lands strictly on the opposite side. Example with threshold 0 and data [-1, 2, 2, -3]:
	/// rising at 1, falling at 3, all crossings [1, 3]. An empty array throws at data[0].
	/// </summary>
	private static void FindThresholdCrossings(float threshold, float[] data, out int[] midpointCrossovers, out int[] risingCrossovers, out int[] fallingCrossovers)
	{
		var allCrossings = new System.Collections.Generic.List<int>();
		var risingCrossings = new System.Collections.Generic.List<int>();
		var fallingCrossings = new System.Collections.Generic.List<int>();
		var above = data[0] > threshold;
		var below = data[0] < threshold;
		for (var i = 0; i < data.Length; i++) {
			if (data[i] > threshold) {
				if (below) {
					allCrossings.Add(i);
					risingCrossings.Add(i);
					below = false;
					above = true;
				}
			}

			// A sample equal to the threshold does not change the state: with threshold 0, the
			// data [-1, 0, 1] records a rising crossing at index 2.
			if (!(data[i] < threshold)) {
				continue;
			}

			if (!above) {
				continue;
			}

			allCrossings.Add(i);
			fallingCrossings.Add(i);
			above = false;
			below = true;
		}

		midpointCrossovers = allCrossings.ToArray();
		risingCrossovers = risingCrossings.ToArray();
		fallingCrossovers = fallingCrossings.ToArray();
	}
}

/// <summary>
/// Holds one prototype of each measurement type in registration order. That order sets the order
/// GetMeasurements returns, and the earliest entry wins when two share a name or GUID.
/// </summary>
internal class MeasurementRegistry
{
	private static System.Collections.ArrayList measurements;

	static MeasurementRegistry()
	{
		measurements = new System.Collections.ArrayList();
		measurements.Add(new AcRmsMeasurement());
		measurements.Add(new CycleTimeMeasurement());
		measurements.Add(new DcAverageMeasurement());
		measurements.Add(new DutyCycleMeasurement());
		measurements.Add(new FallingRateMeasurement());
		measurements.Add(new FallTimeMeasurement());
		measurements.Add(new FrequencyMeasurement());
		measurements.Add(new HighPulseWidthMeasurement());
		measurements.Add(new LowPulseWidthMeasurement());
		measurements.Add(new MaximumMeasurement());
		measurements.Add(new MinimumMeasurement());
		measurements.Add(new PeakToPeakMeasurement());
		measurements.Add(new RiseTimeMeasurement());
		measurements.Add(new RisingRateMeasurement());
		measurements.Add(new TrueAcVoltageMeasurement());
		measurements.Add(new SpectrumFrequencyMeasurement());
		measurements.Add(new SpectrumAmplitudeMeasurement());
		measurements.Add(new AverageAmplitudeMeasurement());
		measurements.Add(new TotalPowerMeasurement());
		measurements.Add(new ThdPercentMeasurement());
		measurements.Add(new ThdMeasurement());
		measurements.Add(new ThdnMeasurement());
		measurements.Add(new SfdrMeasurement());
		measurements.Add(new SinadMeasurement());
		measurements.Add(new SnrMeasurement());
		measurements.Add(new ImdMeasurement());
		measurements.Add(new EdgeCountMeasurement());
	}

	public static MeasurementBase[] GetMeasurements()
	{
		// Returns a new array holding the same prototype objects, so any state changed on them is
		// seen by every later caller.
		return (MeasurementBase[])measurements.ToArray(typeof(MeasurementBase));
	}

	public static MeasurementBase FindByMeasurementName(string measurmentName)
	{
		// Names are compared with the default case-sensitive culture comparison, so "frequency"
		// does not match "Frequency". A match returns a new instance created by type name from the
		// executing assembly, not the stored prototype.
		foreach (MeasurementBase measurement in measurements)
			if (string.Compare(measurmentName, measurement.GetMeasurementName) == 0) {
				var f = (MeasurementBase)System.Reflection.Assembly.GetExecutingAssembly().CreateInstance(measurement.GetType().ToString());
				return f;
			}

		return null;
	}

	public static MeasurementBase FindByGuid(string guid)
	{
		foreach (MeasurementBase measurement in measurements)
			if (string.Compare(guid, measurement.Guid.ToString()) == 0) {
				var f = (MeasurementBase)System.Reflection.Assembly.GetExecutingAssembly().CreateInstance(measurement.GetType().ToString());
				return f;
			}

		return null;
	}

	public static string LookupDisplayName(string measurementName)
	{
		return AppConfig.GetString(measurementName);
	}
}
