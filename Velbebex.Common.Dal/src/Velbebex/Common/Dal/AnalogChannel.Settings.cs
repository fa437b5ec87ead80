using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Velbebex.Common.Dal.Settings;
using Velbebex.Common.DalDefinitions;

namespace Velbebex.Common.Dal;

public partial class AnalogChannel
{
	/// <summary>
	/// Whether the channel was set up on a connected device.
	/// </summary>
	private bool alk;

	protected partial class SetupSnapshot
	{
		public readonly bool ami;

		public SetupSnapshot(bool enabled, ProbeManager probeSettings, bool autoRange, Coupling coupling, int minAdc, int maxAdc, int missingData, float divisor, bool ami, BandwidthLimit bandwidth, IFreqCounterConfig freqCounter)
		{
			this.enabled = enabled;
			this.probeSettings = probeSettings;
			this.autoRange = autoRange;
			this.coupling = coupling;
			this.minAdc = minAdc;
			this.maxAdc = maxAdc;
			this.missingData = missingData;
			this.divisor = divisor;
			this.ami = ami;
			this.bandwidth = bandwidth;
			this.freqCounter = freqCounter;
		}
	}

	protected AnalogChannel(AnalogChannel copyFrom, IDeviceModel newParent)
		: this(newParent, TakeSnapshot(copyFrom), copyFrom.channelIndex)
	{
	}

	public event Action<int> ProbeChanged
	{
		add { history += value; }
		remove { history -= value; }
	}

	/// <summary>
	/// Creates the channel's probe manager.
	/// </summary>
	private void b()
	{
		probeSettings = new ProbeManager();
		probeSettings.a(new ProbeSettingsChangedHandler(OnProbeSettingsChanged));
	}

	/// <summary>
	/// Loads the device's defaults into the channel; the device receives them on the next
	/// configuration.
	/// </summary>
	protected void SetDefaults()
	{
		IDevice device = parent.Device;
		if (device == null)
		{
			return;
		}
		DriverBase driver = device as DriverBase;
		enabled = true;
		coupling = (Coupling)device.Defaults.a(FeatureId.a(17, channelIndex));
		bandwidth = BandwidthLimit.Off;
		if (driver != null)
		{
			minAdc = driver.MinAdcCounts;
			maxAdc = driver.MaxAdcCounts;
		}
		alk = true;
		freqCounter = CreateFreqCounter();
		ApplyDefaults(device.Defaults);
	}

	/// <summary>
	/// Sends the current settings again so the new device validates them.
	/// </summary>
	private void a()
	{
		a(enabled, true);
		a(coupling);
		a(ProbeRange, true);
	}

	/// <summary>
	/// Takes over a snapshot's settings on the current device.
	/// </summary>
	protected virtual void AdaptSettings(SetupSnapshot setup, bool isSam)
	{
		a(setup.enabled, true);
		CouplingMode = setup.coupling;
		ApplyBandwidthLimit(setup.bandwidth, true);
		b(setup.autoRange, true);
		a(setup.probeSettings.Range(), true);
	}

	private void a(bool value, bool force)
	{
		if (enabled == value && !force)
		{
			return;
		}
		FeatureSet features = GetFeatures();
		if (features != null)
		{
			features.a(FeatureId.a(DeviceBase.ChannelEnabledFeature, channelIndex), parent, value);
		}
	}

	private void b(bool value, bool force)
	{
		lock (parent.Lock)
		{
			autoRange = value && CanAutoRange;
		}
	}

	private void a(Coupling value)
	{
		FeatureSet features = GetFeatures();
		if (features != null)
		{
			features.a(FeatureId.a(17, channelIndex), parent, value);
		}
	}

	/// <summary>
	/// Stores the range, then sends its input range through the feature to the device; a range the
	/// device refuses is taken back.
	/// </summary>
	private void a(ProbeRangeInfo value, bool force)
	{
		if (value == null || (!force && value.Equals(ProbeRange)))
		{
			return;
		}
		FeatureSet features = GetFeatures();
		if (features == null)
		{
			return;
		}
		ProbeRangeInfo previous = ProbeRange;
		if (!AllDeviceInputRanges.Contains(value.InputRange))
		{
			return;
		}
		lock (parent.Lock)
		{
			probeSettings.a(value);
		}
		if (!features.a(FeatureId.a(14, channelIndex), parent, value.InputRange))
		{
			lock (parent.Lock)
			{
				probeSettings.a(previous);
			}
		}
	}

	bool IChannelSettingsWriter.SetCouplingMode(Coupling coupling)
	{
		lock (parent.Lock)
		{
			if (this.coupling != coupling)
			{
				this.coupling = coupling;
				return true;
			}
		}
		return false;
	}

	public ReadOnlyCollection<bool> EnabledChoices
	{
		get { return new List<bool> { false, true }.AsReadOnly(); }
	}

	public ProbeRangeInfo[] ProbeRangeChoices
	{
		get
		{
			List<ProbeRangeInfo> ranges = new List<ProbeRangeInfo>();
			foreach (ChannelConfig inputRange in AllDeviceInputRanges)
			{
				ranges.Add(Probe.RangeFor(inputRange));
			}
			return ranges.ToArray();
		}
	}

	public ReadOnlyCollection<Coupling> CouplingModeChoices
	{
		get { return QueryChoices<Coupling>(17); }
	}

	public ReadOnlyCollection<BandwidthLimit> BandwidthLimitChoices
	{
		get { return QueryChoices<BandwidthLimit>(19); }
	}

	public ReadOnlyCollection<ChannelConfig> AllDeviceInputRanges
	{
		get { return QueryChoices<ChannelConfig>(14); }
	}

	private ReadOnlyCollection<T> QueryChoices<T>(int feature)
	{
		FeatureSet features = GetFeatures();
		IFeatureHandle<T> handle = features == null ? null : features.Find(FeatureId.a(feature, channelIndex)) as IFeatureHandle<T>;
		return (handle == null ? new List<T>() : handle.QueryList(parent)).AsReadOnly();
	}

	/// <summary>
	/// Auto-ranging needs more than one range to choose from.
	/// </summary>
	public bool CanAutoRange
	{
		get { return Probe != null && Probe.b() && AllDeviceInputRanges.Count > 1; }
	}

	/// <summary>
	/// The device's ranges changed: the current range is sent again and listeners told.
	/// </summary>
	public void ChannelRangesChanged()
	{
		a(ProbeRange, true);
		Action<int> handler = history;
		if (handler != null)
		{
			handler(channelIndex);
		}
	}
}
