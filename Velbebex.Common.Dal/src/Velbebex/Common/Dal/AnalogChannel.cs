/*
 * Holds one analog input channel's settings: enable flag, probe, auto-range, coupling, ADC count
 * limits, divisor, bandwidth limit and an optional frequency counter. Every state change runs
 * under the parent device model's lock. A new channel starts from defaults, while a clone is built
 * from a SetupSnapshot of another channel. When the device changes, NotifyDeviceChanged updates
 * the probe manager's connected state and either re-adapts settings from a fresh snapshot or takes
 * the a() path. The IChannelSettingsWriter methods write fields directly and report whether
 * anything changed.
 */
using System;
using Velbebex.Common.Dal.Settings;
using Velbebex.Common.DalDefinitions;

using System.Windows.Forms;

namespace Velbebex.Common.Dal;

public partial class AnalogChannel : IChannelConfig, IChannelSettingsWriter
{
	public class NullSetup
	{
	}

	/// <summary>
	/// Carries the outcome of a probe change into the delegate built in DoConfigureProbe.
	/// ApplyScaling ORs its result into changed, so a true set by the probe swap is never cleared.
	/// </summary>
	private sealed class ProbeChange
	{
		public bool changed;

		public ScalingFactor scalingKFactor;

		public void ApplyScaling()
		{
			changed |= scalingKFactor.a();
		}
	}

	protected partial class SetupSnapshot
	{
		/// <summary>
		/// Read-only copy of every channel setting. TakeSnapshot fills it, and the snapshot
		/// constructor reads it to build another channel.
		/// </summary>
		public readonly bool enabled;

		public readonly ProbeManager probeSettings;

		public readonly bool autoRange;

		public readonly Coupling coupling;

		public readonly int minAdc;

		public readonly int maxAdc;

		public readonly int missingData;

		public readonly float divisor;

		public readonly BandwidthLimit bandwidth;

		public readonly IFreqCounterConfig freqCounter;
	}

	protected readonly IDeviceModel parent;

	protected readonly int channelIndex;

	protected ProbeManager probeSettings;

	private bool enabled;

	private bool autoRange;

	private Coupling coupling;

	private int minAdc;

	private int maxAdc;

	private int missingData;

	private float divisor;

	private BandwidthLimit bandwidth;

	private bool updatePending;

	private IFreqCounterConfig freqCounter;

	private Action<int> history;

	/// <summary>
	/// Runs under the parent's lock so other lock holders never see a half-built channel.
	/// SetDeviceConnected calls into probeSettings, so that field must be non-null by then.
	/// </summary>
	internal AnalogChannel(IDeviceModel parent, int channel)
	{
		this.parent = parent;
		lock (this.parent.Lock)
		{
			channelIndex = channel;
			b();
			SetDeviceConnected(true);
			SetDefaults();
		}
	}

	/// <summary>
	/// Copies each setting from the snapshot. The probe manager goes through bmb(false) and is
	/// subscribed to OnProbeSettingsChanged, so this channel reacts to its own manager's events.
	/// The frequency counter is cloned against the new parent and stays null when the snapshot has
	/// none.
	/// </summary>
	private AnalogChannel(IDeviceModel parent, SetupSnapshot setups, int channel)
	{
		this.parent = parent;
		lock (this.parent.Lock)
		{
			channelIndex = channel;
			b();
			enabled = setups.enabled;
			probeSettings = setups.probeSettings.bmb(false);
			probeSettings.a(new ProbeSettingsChangedHandler(OnProbeSettingsChanged));
			autoRange = setups.autoRange;
			coupling = setups.coupling;
			minAdc = setups.minAdc;
			maxAdc = setups.maxAdc;
			divisor = setups.divisor;
			missingData = setups.missingData;
			alk = setups.ami;
			bandwidth = setups.bandwidth;
			if (setups.freqCounter != null)
			{
				freqCounter = setups.freqCounter.Clone(this.parent);
			}
		}
	}

	private void SetDeviceConnected(bool connected)
	{
		probeSettings.a(connected);
	}

	private static SetupSnapshot TakeSnapshot(AnalogChannel channel)
	{
		// The probe manager and frequency counter pass through bmb(false) and Clone rather than
		// being stored as the live objects; a null counter stays null.
		return new SetupSnapshot(channel.enabled, channel.probeSettings.bmb(false), channel.autoRange, channel.coupling, channel.minAdc, channel.maxAdc, channel.missingData, channel.divisor, channel.alk, channel.bandwidth, (channel.freqCounter == null) ? null : channel.freqCounter.Clone(channel.parent));
	}

	/// <summary>
	/// Returns a counter only when the parent reports a feature set containing the id built from 83
	/// and this channel index; otherwise returns null.
	/// </summary>
	private IFreqCounterConfig CreateFreqCounter()
	{
		FeatureSet features = GetFeatures();
		if (features != null && features.a(FeatureId.a(83, channelIndex)))
		{
			return new FreqCounter(parent, channelIndex);
		}
		return null;
	}

	/// <summary>
	/// Installs the registry's default probe first, then applies this channel's entry from the
	/// device defaults (id 14) to the probe manager.
	/// </summary>
	private void ApplyDefaults(DeviceDefaults defaults)
	{
		DoConfigureProbe(ProbeRegistry.Instance.DefaultProbe);
		ChannelConfig config = (ChannelConfig)defaults.a(FeatureId.a(14, channelIndex));
		probeSettings.a(config);
	}

	protected FeatureSet GetFeatures()
	{
		return parent.GetFeatures();
	}

	/// <summary>
	/// Connected means the parent currently has a device. A non-null transformMaps only selects the
	/// branch; it is not passed on. AdaptSettings re-applies a snapshot of this channel's own
	/// settings.
	/// </summary>
	public void NotifyDeviceChanged(TransformContext transformMaps)
	{
		bool connected = parent.Device != null;
		SetDeviceConnected(connected);
		if (transformMaps != null)
		{
			AdaptSettings(TakeSnapshot(this), false);
		}
		else
		{
			a();
		}
	}

	/// <summary>
	/// Passing null always takes the a() branch.
	/// </summary>
	public void NotifyDeviceChanged()
	{
		NotifyDeviceChanged((TransformContext)null);
	}

	public bool Enabled
	{
		get
		{
			return enabled;
		}
		set
		{
			a(value, false);
		}
	}

	public ProbeSetting Probe
	{
		get
		{
			return probeSettings.a();
		}
		set
		{
			DoConfigureProbe(value);
		}
	}

	public ProbeRangeInfo ProbeRange
	{
		get
		{
			return probeSettings.Range();
		}
		set
		{
			a(value, false);
		}
	}

	public bool AutoRangeEnabled
	{
		get
		{
			return autoRange;
		}
		set
		{
			b(value, false);
		}
	}

	public Coupling CouplingMode
	{
		get
		{
			return coupling;
		}
		set
		{
			a(value);
		}
	}

	public BandwidthLimit BandwidthLimit
	{
		get
		{
			return bandwidth;
		}
		set
		{
			ApplyBandwidthLimit(value, false);
		}
	}

	/// <summary>
	/// Events from any manager other than the current one are ignored. Auto-range is switched off
	/// when manager.a().b() is false.
	/// </summary>
	private void OnProbeSettingsChanged(ProbeManager manager)
	{
		lock (parent.Lock)
		{
			if ((object)probeSettings == manager && !manager.a().b() && autoRange)
			{
				autoRange = false;
			}
		}
	}

	/// <summary>
	/// When the new probe cannot use the current coupling, the fallback is the probe's first
	/// supported coupling. If the probe lists none, the device default (id 17) is used instead. The
	/// fallback is applied through the CouplingMode setter. A ScalingFactor probe has ApplyScaling
	/// handed to StreamSource.a. OnProbeChanged fires only if change.changed is true when it is
	/// checked.
	/// </summary>
	protected virtual void DoConfigureProbe(ProbeSetting probe)
	{
		MethodInvoker invoker = null;
		ProbeChange change = new ProbeChange();
		change.changed = probeSettings.a(probe);
		if (!probe.SupportsCoupling(coupling))
		{
			CouplingMode = ((probe.SupportedCouplings != null) ? probe.SupportedCouplings[0] : ((Coupling)parent.Device.Defaults.a(FeatureId.a(17, channelIndex))));
		}
		change.scalingKFactor = probe.ScalingForCurrentLegacySetting as ScalingFactor;
		if (change.scalingKFactor != null)
		{
			if (invoker == null)
			{
				invoker = change.ApplyScaling;
			}
			StreamSource.a(invoker);
		}
		if (change.changed)
		{
			parent.OnProbeChanged(channelIndex);
		}
	}

	/// <summary>
	/// Returns early when the value is unchanged unless force is set. The work is delegated to the
	/// feature set (id 19), and the bandwidth field is not assigned here.
	/// </summary>
	private void ApplyBandwidthLimit(BandwidthLimit limit, bool force)
	{
		if (bandwidth == limit && !force)
		{
			return;
		}
		FeatureSet features = GetFeatures();
		if (features != null)
		{
			features.a(FeatureId.a(19, channelIndex), parent, limit);
		}
	}

	public ProbeSetting[] BuiltInProbeChoices
	{
		get
		{
			return probeSettings.bmd();
		}
	}

	public ProbeSetting[] LibraryProbeChoices
	{
		get
		{
			return probeSettings.b();
		}
	}

	public ProbeSetting[] LoadedProbeChoices
	{
		get
		{
			return probeSettings.c();
		}
	}

	public int MinAdcCounts
	{
		get
		{
			return minAdc;
		}
	}

	public int MaxAdcCounts
	{
		get
		{
			return maxAdc;
		}
	}

	public bool UseDivisor
	{
		get
		{
			// A divisor of exactly 0 means no divisor is applied.
			return divisor != 0f;
		}
	}

	public float Divisor
	{
		get
		{
			return divisor;
		}
	}

	public int MissingDataCount
	{
		get
		{
			return missingData;
		}
	}

	public virtual IChannelConfig Clone(IDeviceModel newParent)
	{
		return new AnalogChannel(this, newParent);
	}

	public int Channel
	{
		get
		{
			return channelIndex;
		}
	}

	public IFreqCounterConfig FreqCounterConfig
	{
		get
		{
			return freqCounter;
		}
	}

	/// <summary>
	/// Returns true only when the value actually differs, so callers can skip redundant updates.
	/// </summary>
	bool IChannelSettingsWriter.SetChannelEnabled(bool enabled)
	{
		lock (parent.Lock)
		{
			if (this.enabled != enabled)
			{
				this.enabled = enabled;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same change-only rule as SetChannelEnabled: true means the field was updated.
	/// </summary>
	bool IChannelSettingsWriter.SetBandwidthLimit(BandwidthLimit bandwidthLimit)
	{
		lock (parent.Lock)
		{
			if (bandwidth != bandwidthLimit)
			{
				bandwidth = bandwidthLimit;
				return true;
			}
		}
		return false;
	}
}
