using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velbebex.Common.Dal.Settings;
using Velbebex.Common.DalDefinitions;
using Velbebex.GarraRio.Properties;

/// <summary>
/// The unit's channels on the toolbar, each from its own choices: on/off, range (with Auto where
/// the channel can auto-range), coupling, bandwidth limit where the unit offers one, and the probe
/// from the built-in, library and loaded probes. A change goes to the document window's device
/// model, which sends it to the unit.
/// </summary>
internal class ChannelTools : ScopeContextProvider, IModelPresenter
{
	private readonly ToolStrip strip;
	private readonly List<ToolStripItem> items = new List<ToolStripItem>();
	private readonly List<Action> fills = new List<Action>();
	private bool shown = true;
	private IDocumentWindow document;
	private bool filling;

	public ChannelTools(ToolStrip strip)
	{
		this.strip = strip;
	}

	/// <summary>
	/// The document window whose unit's channels are shown; with none, or its unit gone, there are
	/// no channel controls.
	/// </summary>
	public void SetModel(object model)
	{
		document = model as IDocumentWindow;
		Rebuild();
	}

	/// <summary>
	/// Fills every control from its channel's current settings and choices.
	/// </summary>
	public void UpdateView()
	{
		filling = true;
		foreach (Action fill in fills)
			fill();
		filling = false;
	}

	/// <summary>
	/// Hidden tools take their controls off the strip (Mono leaves a hidden hosted control drawn).
	/// </summary>
	protected override void DoSetVisibility(bool visibility)
	{
		shown = visibility;
		Rebuild();
	}

	protected override bool Visible
	{
		get { return shown; }
	}

	private void Rebuild()
	{
		foreach (ToolStripItem item in items)
		{
			strip.Items.Remove(item);
			item.Dispose();
		}
		items.Clear();
		fills.Clear();
		IDeviceModel model = document == null || document.DeviceModelAdapters == null ? null : document.DeviceModelAdapters.a();
		for (int channel = 0; shown && model != null && model.IsConnected && channel < model.NumChannels; channel++)
			AddChannel(model, channel);
		UpdateView();
	}

	private void AddChannel(IDeviceModel model, int index)
	{
		Func<IChannelConfig> channel = () => model.ChannelConfig(index);
		ToolStripButton on = new ToolStripButton(((char)('A' + index)).ToString()) { CheckOnClick = true, ToolTipText = Resources.Channel };
		on.CheckedChanged += delegate
		{
			if (!filling)
				Apply(() =>
				{
					channel().Enabled = on.Checked;
					if (on.Checked)
						ShowInView(index);
				});
		};
		Add(on);
		fills.Add(() =>
		{
			on.Checked = channel().Enabled;
			on.Enabled = channel().EnabledChoices.Count > 1;
		});
		// The range's null stands for Auto.
		AddCombo<ProbeRangeInfo>(80, true, () =>
		{
			List<ProbeRangeInfo> ranges = new List<ProbeRangeInfo>(channel().ProbeRangeChoices);
			if (channel().CanAutoRange)
				ranges.Insert(0, null);
			return ranges;
		}, range => RangeName(range, channel().Probe), () => channel().AutoRangeEnabled ? null : channel().ProbeRange, range =>
		{
			channel().AutoRangeEnabled = range == null;
			if (range != null)
				channel().ProbeRange = range;
			// A live window's next capture is drawn at the new range; a stopped one (an opened file's) has none to come.
			if (!document.Started)
				document.Update(false);
		});
		AddCombo<Coupling>(50, false, () => channel().CouplingModeChoices, CouplingName, () => channel().CouplingMode, coupling => channel().CouplingMode = coupling);
		AddCombo<BandwidthLimit>(50, false, () => channel().BandwidthLimitChoices, limit => limit.ToString(), () => channel().BandwidthLimit, limit => channel().BandwidthLimit = limit);
		ToolStripComboBox probe = AddCombo<ProbeSetting>(100, true, () =>
		{
			List<ProbeSetting> probes = new List<ProbeSetting>(channel().BuiltInProbeChoices);
			probes.AddRange(channel().LibraryProbeChoices);
			probes.AddRange(channel().LoadedProbeChoices);
			return probes;
		}, p => p.ToString(), () => channel().Probe, p =>
		{
			channel().Probe = p;
			document.DeviceModelAdapters.GetTriggerController().OnLevelsChanged();
		});
		// Probes made in Tools → Probes since the last fill are offered too.
		probe.DropDown += delegate { UpdateView(); };
	}

	/// <summary>
	/// A drop-down list of a channel setting: filled from choices, showing current, and handing the
	/// picked value to set; unless always, none when there is nothing to choose between.
	/// </summary>
	private ToolStripComboBox AddCombo<T>(int width, bool always, Func<IList<T>> choices, Func<T, string> label, Func<T> current, Action<T> set)
	{
		if (!always && choices().Count < 2)
			return null;
		ToolStripComboBox combo = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList, AutoSize = false, Width = width };
		IList<T> values = new T[0];
		combo.SelectedIndexChanged += delegate
		{
			if (!filling && combo.SelectedIndex >= 0)
				Apply(() => set(values[combo.SelectedIndex]));
		};
		Add(combo);
		fills.Add(() =>
		{
			values = choices();
			combo.Items.Clear();
			foreach (T value in values)
				combo.Items.Add(label(value));
			combo.SelectedIndex = IndexOf(values, current());
		});
		return combo;
	}

	/// <summary>
	/// Probes are found by their id, which a probe read again from the library keeps.
	/// </summary>
	private static int IndexOf<T>(IList<T> values, T value)
	{
		ProbeSetting probe = value as ProbeSetting;
		for (int i = 0; i < values.Count; i++)
		{
			if (probe != null ? ((ProbeSetting)(object)values[i]).Guid == probe.Guid : Equals(values[i], value))
				return i;
		}
		return -1;
	}

	/// <summary>
	/// A channel turned on joins a view, as a maths channel does: a view made while it was off has
	/// no place for it yet.
	/// </summary>
	private void ShowInView(int index)
	{
		foreach (ChannelSource source in document.ChannelRepository.lsr())
		{
			if (source.IsDevice && source.Channel == index)
				document.ViewportGrid.AddChannelToViewportChild(source.a());
		}
	}

	/// <summary>
	/// A range in its probe's units: volts in engineering form, or the custom units the probe was made with.
	/// </summary>
	private static string RangeName(ProbeRangeInfo range, ProbeSetting probe)
	{
		if (range == null)
			return "Auto";
		float max = range.ScaledRange.Max.Value;
		return "±" + (probe.CustomUnit == null ? new UnitValue(max, EngineeringUnit.Volts).ToString() : max.ToString("0.###") + " " + probe.CustomUnit);
	}

	private static string CouplingName(Coupling coupling)
	{
		if (coupling == Coupling.Low)
			return Resources.ACCapitalised;
		return coupling == Coupling.DC || coupling == Coupling.Dc1MOhm ? Resources.DCCapitalised : coupling.ToString();
	}

	private void Add(ToolStripItem item)
	{
		items.Add(item);
		strip.Items.Add(item);
	}

	/// <summary>
	/// A change can alter the others' choices (a probe its ranges and couplings), so all are filled again.
	/// </summary>
	private void Apply(Action change)
	{
		change();
		UpdateView();
	}
}
