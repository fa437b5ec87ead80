using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velbebex.GarraRio.Gui;
using Velbebex.GarraRio.Properties;

/// <summary>
/// The capture's number of samples and timebase (the collection time) on the toolbar, over the
/// document window's device: the count goes to the window's active sample settings, the timebase
/// to the device model's sampling interval, which the unit takes at its next capture. The choices
/// step 1-2-5 within what the model allows; the mode whose settings fix them leaves them off.
/// </summary>
internal class CaptureSetupTools : ScopeContextProvider, IModelPresenter
{
	public readonly ToolStripComboBox Samples = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList, AutoSize = false, Width = 80, ToolTipText = "Samples" };
	public readonly ToolStripComboBox Timebase = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList, AutoSize = false, Width = 80, ToolTipText = Resources.timebaseTip };
	private readonly List<int> counts = new List<int>();
	private readonly List<double> times = new List<double>();
	private CaptureWindow2 window;
	private bool filling;
	private bool shown = true;
	private readonly ToolStrip strip;

	public CaptureSetupTools(ToolStrip strip)
	{
		this.strip = strip;
		strip.Items.Insert(0, Timebase);
		strip.Items.Insert(0, Samples);
		Samples.SelectedIndexChanged += delegate
		{
			if (filling || Samples.SelectedIndex < 0)
				return;
			// The pre-trigger waits for the interval to follow the count: at the old interval, a delay
			// held to the new count's collection would be cut short.
			PreTriggerCalculator calculator = window.GetTriggerController().GetPreTriggerCalculator();
			bool attached = calculator.IsAttached;
			calculator.DetachFromDeviceModel();
			window.GetActiveSampleSettings().ConfigureMaxNumSamples(counts[Samples.SelectedIndex]);
			// The timebase chosen stays: the interval follows the new count.
			if (Timebase.SelectedIndex >= 0)
				SetCollectionTime(times[Timebase.SelectedIndex]);
			if (attached)
				calculator.AttachToDeviceModel();
			UpdateView();
		};
		Timebase.SelectedIndexChanged += delegate
		{
			if (filling || Timebase.SelectedIndex < 0)
				return;
			SetCollectionTime(times[Timebase.SelectedIndex]);
			UpdateView();
		};
	}

	/// <summary>
	/// The document window whose device is set; with none, or its device gone, both are off.
	/// </summary>
	public void SetModel(object model)
	{
		IDocumentWindow document = model as IDocumentWindow;
		window = document == null ? null : document.DeviceModelAdapters;
		UpdateView();
	}

	/// <summary>
	/// The interval that gives the collection time over the unit's sample count; the unit, configured
	/// with it, leaves in the model the interval it samples at (the nearest it has, not below it).
	/// </summary>
	private void SetCollectionTime(double seconds)
	{
		ISamplingConfig sampling = window.a().SamplingConfig;
		SamplingConfig config = sampling as SamplingConfig;
		if (config != null)
		{
			config.ConfigureSamplingInterval(TimeInterval.FromNanoseconds((ulong)Math.Max(1.0, Math.Round(seconds * 1e9 / sampling.CurrentNumSamples))));
			window.a().Device.ReconnectDirectConfigure(window.a());
			// A delay's samples, and the pre-trigger that counts them, follow the new interval.
			window.GetTriggerController().GetPreTriggerCalculator().Recalculate();
			window.GetTriggerController().OnLevelsChanged();
		}
	}

	/// <summary>
	/// Lists the choices and selects the current count, and the timebase nearest the current
	/// collection time.
	/// </summary>
	public void UpdateView()
	{
		filling = true;
		counts.Clear();
		times.Clear();
		Samples.Items.Clear();
		Timebase.Items.Clear();
		bool live = window != null && window.a().IsConnected;
		if (live)
		{
			ISamplingConfig sampling = window.a().SamplingConfig;
			ISampleSettings settings = window.GetActiveSampleSettings();
			// The sample settings take no fewer than 50.
			foreach (double count in OneTwoFive(Math.Max(sampling.NumSamplesRange.Minimum(), 50), sampling.NumSamplesRange.Maximum()))
				counts.Add((int)count);
			if (!counts.Contains(settings.CurrentMaxNumSamples))
				counts.Add(settings.CurrentMaxNumSamples);
			counts.Sort();
			foreach (int count in counts)
				Samples.Items.Add(count.ToString());
			Samples.SelectedIndex = counts.IndexOf(settings.CurrentMaxNumSamples);
			Samples.Enabled = settings.ShowNumSamplesChoice;
			times.AddRange(OneTwoFive(1e-6, 1000));
			int nearest = 0;
			double now = sampling.CalculateCollectionTime().GetValueOrDefault();
			for (int i = 0; i < times.Count; i++)
			{
				Timebase.Items.Add(new UnitValue(times[i], EngineeringUnit.Seconds).ToString());
				if (Math.Abs(Math.Log(times[i] / now)) < Math.Abs(Math.Log(times[nearest] / now)))
					nearest = i;
			}
			Timebase.SelectedIndex = nearest;
			// The spectrum's band sets its own interval.
			Timebase.Enabled = window.GetWindowType() != CaptureWindowType.Spectrum;
		}
		Samples.Enabled &= live;
		Timebase.Enabled &= live;
		filling = false;
	}

	/// <summary>
	/// The values 1, 2 and 5 times a power of ten from from to to.
	/// </summary>
	private static IEnumerable<double> OneTwoFive(double from, double to)
	{
		for (double decade = Math.Pow(10, Math.Floor(Math.Log10(from))); decade <= to; decade *= 10)
		{
			foreach (double step in new double[] { 1, 2, 5 })
			{
				double value = Math.Round(decade * step, 12);
				if (value >= from * 0.999 && value <= to * 1.001)
					yield return value;
			}
		}
	}

	protected override void DoSetVisibility(bool visibility)
	{
		shown = visibility;
		// Off the strip when hidden, as Mono leaves a hidden hosted control drawn.
		strip.Items.Remove(Samples);
		strip.Items.Remove(Timebase);
		if (visibility)
		{
			strip.Items.Insert(0, Timebase);
			strip.Items.Insert(0, Samples);
		}
	}

	protected override bool Visible
	{
		get { return shown; }
	}
}
