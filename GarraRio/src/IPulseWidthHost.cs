/*
 * Presents one advanced trigger type on the trigger condition view, backed by the trigger adapter
 * from the provider's capture window. ModelUpdate rebuilds the source and direction lists from the
 * adapter and device model. It then pushes them to the view, sets the diagram and description for
 * the type, updates the time-limit controller if one was given through a, and binds the controls.
 * SetSource and SetDirection turn view indices back into values through those lists, so
 * ModelUpdate must run first. The threshold, hysteresis and time properties read and write through
 * the adapter and trigger configuration on every access.
 */
using System.Collections.Generic;
using System.Drawing;
using TriggerDiagram.Elements;
using Velbebex.Common.Dal;
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;

/// <summary>
/// Presenter of the standard trigger view for one advanced trigger type: source, direction,
/// thresholds and pulse times go to the window's trigger adapter.
/// </summary>
internal class IPulseWidthHost : IEnableable
{
	/// <summary>
	/// Built once and shared by all instances. It supplies the description text passed to the view
	/// with the diagram.
	/// </summary>
	private static readonly ChannelSettings typeNames = ChannelSettings.Create(typeof(AdvancedTriggerType));

	private readonly IDeviceModelProvider provider;

	private readonly ITriggerConditionView view;

	private readonly AdvancedTriggerType type;

	/// <summary>
	/// Stays null until a is called, and ModelUpdate skips it while null.
	/// </summary>
	private PulseWidthController timeLimits;

	/// <summary>
	/// Positions in sources and directions match the item indices the view shows.
	/// </summary>
	private List<int> sources = new List<int>();

	private List<TriggerThresholdDirection> directions = new List<TriggerThresholdDirection>();

	public IPulseWidthHost(IDeviceModelProvider provider, ITriggerConditionView view, AdvancedTriggerType type)
	{
		this.provider = provider;
		this.view = view;
		this.type = type;
	}

	public void a(PulseWidthController controller)
	{
		timeLimits = controller;
	}

	public CaptureWindow2 DeviceModelAdapters
	{
		get { return provider.DeviceModelAdapters; }
	}

	private TriggerAdapterBase Adapter
	{
		// Looked up again on every access, so a newly set adapter takes effect at once.
		get { return DeviceModelAdapters.GetTriggerController().GetTriggerAdapter(); }
	}

	public bool Enabled
	{
		get { return view.Enabled; }
		set { view.Enabled = value; }
	}

	public bool IsPulseWidthActive()
	{
		return Adapter.HasPulseDirection();
	}

	public void Refresh()
	{
		provider.Refresh();
	}

	public void ModelUpdate()
	{
		TriggerAdapterBase adapter = Adapter;
		IDeviceModel model = DeviceModelAdapters.a();
		sources = new List<int>(TriggerController.GetSources(model, adapter.RequiredSourceCapabilities));
		List<string> names = new List<string>();
		foreach (int source in sources)
		{
			names.Add(ChannelNames.GetSourceName(source, model));
		}
		view.PopulateSources(names);
		// IndexOf gives -1 when the main source is not among the allowed sources, and that -1
		// reaches the view.
		view.SetSource(sources.IndexOf(adapter.MainSource));
		directions.Clear();
		// Stays -1 when the adapter has neither kind of direction. For pulse directions the enum
		// value is used as the index, so the Rising, Falling order here must match
		// PulseDirection's numbering.
		int direction = -1;
		if (adapter.HasPulseDirection())
		{
			directions.Add(TriggerThresholdDirection.Rising);
			directions.Add(TriggerThresholdDirection.Falling);
			direction = (int)adapter.PulseDirectionAdapter.GetDirection();
		}
		else if (adapter.HasThresholdDirection())
		{
			directions.AddRange(adapter.DirectionAdapter.AvailableDirections);
			direction = directions.IndexOf(adapter.DirectionAdapter.GetDirection());
		}
		view.PopulateDirections(TriggerDirectionNames.GetDirectionLabels(directions, false));
		view.SetDirection(direction);
		// The hysteresis control shows only when both the adapter and the model's trigger
		// configuration allow it for the main source.
		view.HysteresisVisible = adapter.AllowsHysteresisConfiguration && model.TriggerConfig.GetHasConfigurableHysteresis(adapter.MainSource);
		view.SetTriggerDiagramAndDescription(CreateDiagram(type), typeNames.GetResourceString(type));
		if (timeLimits != null)
		{
			timeLimits.ModelUpdate();
		}
		// Binding runs last, after every list and selection is in place.
		view.BindControls(false);
	}

	public void SetSource(int index)
	{
		// Out-of-range indices are ignored. ModelUpdate then rebuilds everything for the new
		// source, which may change the directions and hysteresis visibility.
		if (index >= 0 && index < sources.Count)
		{
			Adapter.SetSources(new int[] { sources[index] });
			ModelUpdate();
		}
	}

	public void SetDirection(int index)
	{
		if (index < 0 || index >= directions.Count)
		{
			return;
		}
		// The pulse path casts the index straight to the enum, while the threshold path maps it
		// through directions. No ModelUpdate follows.
		if (Adapter.HasPulseDirection())
		{
			Adapter.PulseDirectionAdapter.SetDirection((PulseWidthTriggerAdapter.PulseDirection)index);
		}
		else if (Adapter.HasThresholdDirection())
		{
			Adapter.DirectionAdapter.SetDirection(directions[index]);
		}
	}

	/// <summary>
	/// The first level; a window's second level is Threshold2.
	/// </summary>
	public float Threshold1
	{
		// Both thresholds always use the first source sync adapter: Threshold1 is its upper level
		// and Threshold2 its lower level.
		get { return Adapter.SourceSyncAdapters[0].GetUpperThreshold(); }
		set { Adapter.SourceSyncAdapters[0].SetUpperThreshold(value); }
	}

	public float Threshold2
	{
		get { return Adapter.SourceSyncAdapters[0].GetLowerThreshold(); }
		set { Adapter.SourceSyncAdapters[0].SetLowerThreshold(value); }
	}

	public float Hysteresis
	{
		get { return DeviceModelAdapters.GetTriggerController().TriggerConfig.GetTriggerProperties(Adapter.MainSource).Hysteresis; }
		set { DeviceModelAdapters.GetTriggerController().TriggerConfig.GetTriggerProperties(Adapter.MainSource).Hysteresis = value; }
	}

	/// <summary>
	/// Pulse or dropout times in µs, clamped by the pre-trigger calculator.
	/// </summary>
	public float Time1
	{
		get { return DeviceModelAdapters.GetTriggerController().GetPreTriggerCalculator().GetLowerTime(); }
		set { DeviceModelAdapters.GetTriggerController().GetPreTriggerCalculator().SetLowerTime(value); }
	}

	public float Time2
	{
		get { return DeviceModelAdapters.GetTriggerController().GetPreTriggerCalculator().GetUpperTime(); }
		set { DeviceModelAdapters.GetTriggerController().GetPreTriggerCalculator().SetUpperTime(value); }
	}

	private static Diagram CreateDiagram(AdvancedTriggerType type)
	{
		// Each Trace lists x,y pairs in a 0 to 1 space. The window types pass two trailing values
		// to Diagram and the rest pass one.
		switch (type)
		{
		case AdvancedTriggerType.Window:
			return new Diagram(Trace(0, .5f, .4f, .5f, .55f, .9f, 1, .9f), .3f, .7f);
		case AdvancedTriggerType.PulseWidth:
		case AdvancedTriggerType.Interval:
			return new Diagram(Trace(0, .2f, .3f, .2f, .3f, .8f, .6f, .8f, .6f, .2f, 1, .2f), .5f);
		case AdvancedTriggerType.WindowPulseWidth:
			return new Diagram(Trace(0, .5f, .3f, .5f, .3f, .9f, .6f, .9f, .6f, .5f, 1, .5f), .3f, .7f);
		case AdvancedTriggerType.LevelDropout:
			return new Diagram(Trace(0, .2f, .2f, .8f, .3f, .2f, 1, .2f), .5f);
		case AdvancedTriggerType.WindowDropout:
			return new Diagram(Trace(0, .5f, .2f, .9f, .3f, .5f, 1, .5f), .3f, .7f);
		case AdvancedTriggerType.Runt:
			return new Diagram(Trace(0, .1f, .3f, .1f, .45f, .6f, .6f, .1f, 1, .1f), .4f, .8f);
		default:
			return new Diagram(Trace(0, .2f, .45f, .2f, .55f, .8f, 1, .8f), .5f);
		}
	}

	private static PointF[] Trace(params float[] xy)
	{
		// An odd count drops the last value. Trace(0, .2f, 1, .2f) gives (0, 0.2) and (1, 0.2).
		PointF[] points = new PointF[xy.Length / 2];
		for (int i = 0; i < points.Length; i++)
		{
			points[i] = new PointF(xy[2 * i], xy[2 * i + 1]);
		}
		return points;
	}
}
