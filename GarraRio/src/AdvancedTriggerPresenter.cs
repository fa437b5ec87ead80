/*
 * Drives the advanced trigger panel. It reads the current trigger type and the list of available
 * types from the trigger controller reached through DeviceModelAdapters, fills the view's type
 * list with names and images, and swaps in a sub-view that matches the current type. UpdateModel
 * is the central path: guarded by IsUpdating and bracketed by SuspendNotify and ResumeNotify, it
 * refreshes the type list, then the sub-view, then asks the active controller to update from the
 * model. SelectTriggerType writes an index from the view's list into the controller and reruns
 * UpdateModel, while RefreshView runs it when the panel is shown. currentType, shownType, subView
 * and activeController are shared state that the Show methods keep in step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using AdvancedTriggerType = Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters.AdvancedTriggerType;

internal partial class AdvancedTriggerPresenter : IDeviceModelProvider
{
	/// <summary>
	/// Built once for the class from embedded PNG resources; if a resource fails to load here, the
	/// static initialization throws and every later use of the class fails with a type
	/// initialization error.
	/// </summary>
	private static Dictionary<AdvancedTriggerType, Image> triggerImages = AdvancedTriggerPresenter.LoadTriggerImages();

	/// <summary>
	/// Name table for the enum, handed to the view together with the images and used by
	/// SetTriggerDescription to look up description strings.
	/// </summary>
	private static ChannelSettings triggerTypeNames = ChannelSettings.Create(typeof(AdvancedTriggerType));

	private readonly IAdvancedTriggerView view;

	private bool isUpdating;

	/// <summary>
	/// Cleared by CloseView and set by RefreshView, so the first refresh after a close forces a
	/// sub-view rebuild.
	/// </summary>
	private bool isShown;

	private List<AdvancedTriggerType> triggerTypes;

	/// <summary>
	/// Starts as the enum cast of -1 and is replaced by the controller's type on the first update;
	/// shownType starts the same way.
	/// </summary>
	private AdvancedTriggerType currentType = (AdvancedTriggerType)(-1);

	/// <summary>
	/// Presenter of the current sub-view; UpdateSubView and UpdateModel call its ModelUpdate, and
	/// it stays null until the first sub-view has been shown.
	/// </summary>
	private IEnableable activeController;

	/// <summary>
	/// Type whose sub-view is currently built; UpdateSubView compares the controller's type with it
	/// to decide whether to rebuild.
	/// </summary>
	private AdvancedTriggerType shownType = (AdvancedTriggerType)(-1);

	private UserControl subView;

	private InterfaceManager interfaceManager;

	public bool useSimpleMode;

	public bool showAdvanced;

	public string TriggerDescription = "";

	public CaptureWindow2 DeviceModelAdapters => this.ipf.TriggerFacade;

	public TriggerControl AdapterSource
	{
		set
		{
			this.ipf = value;
		}
	}

	public bool IsUpdating
	{
		get
		{
			return this.isUpdating;
		}
		set
		{
			this.isUpdating = value;
		}
	}

	public AdvancedTriggerPresenter(IAdvancedTriggerView gui, InterfaceManager interfaceManager)
	{
		this.view = gui;
		this.interfaceManager = interfaceManager;
	}

	public void Refresh()
	{
		if (this.ipf != null)
		{
			this.ipf.RequestViewportUpdate();
		}
	}

	private void UpdateTriggerTypes(bool force)
	{
		// changed starts true only when the controller's type differs from currentType; a rebuild
		// of the type list below also sets it.
		bool changed = this.DeviceModelAdapters.GetTriggerController().GetAdvancedType() != this.currentType;
		// The list is rebuilt when force is set or when the static a returns true for the
		// controller's types against the cached list.
		if (force || AdvancedTriggerPresenter.a(this.DeviceModelAdapters.GetTriggerController().GetAvailableTypes(), this.triggerTypes))
		{
			this.triggerTypes = new List<AdvancedTriggerType>(this.DeviceModelAdapters.GetTriggerController().GetAvailableTypes());
			this.view.PopulateAdvTriggerTypes(this.triggerTypes, AdvancedTriggerPresenter.triggerTypeNames, AdvancedTriggerPresenter.triggerImages);
			changed = true;
		}
		if (!changed)
		{
			return;
		}
		AdvancedTriggerType previousType = this.currentType;
		// IndexOf gives -1 for a type missing from the list, and that -1 is passed to
		// SetTriggerType unchanged.
		int previousIndex = this.triggerTypes.IndexOf(this.currentType);
		this.currentType = this.DeviceModelAdapters.GetTriggerController().GetAdvancedType();
		int index = this.triggerTypes.IndexOf(this.currentType);
		// The two branches cover every case and do the same work, so whenever the method gets this
		// far the view receives the index and the type is logged.
		if (previousIndex != index || previousType != this.currentType)
		{
			this.view.SetTriggerType(index);
			Log.Write(TraceLevel.Info, "Trigger set to : " + this.currentType);
		}
		else if (previousIndex == index && previousType == this.currentType)
		{
			this.view.SetTriggerType(index);
			Log.Write(TraceLevel.Info, "Trigger set to : " + this.currentType);
		}
	}

	private void UpdateSubView(bool force)
	{
		// Rebuilds only on force or when the controller's type differs from the one shown; the
		// switch reads currentType, which UpdateTriggerTypes has just synced with the controller
		// when called from UpdateModel.
		if (force || this.DeviceModelAdapters.GetTriggerController().GetAdvancedType() != this.shownType)
		{
			switch (this.currentType)
			{
			case AdvancedTriggerType.Logic:
				this.ShowLogicView();
				break;
			case AdvancedTriggerType.Digital:
				this.ShowDigitalView();
				break;
			default:
				this.ShowStandardView();
				break;
			}
			// Each Show method sets activeController, so this call reaches the presenter of the
			// sub-view just shown.
			this.activeController.ModelUpdate();
		}
	}

	private void ShowLogicView()
	{
		// An existing logic view is kept and only has its source pages rebuilt; a new one is
		// handed to the view, and TriggerDialog's ReplaceSubGui removes and disposes the previous
		// control.
		TriggerSourcesView logicView = this.subView as TriggerSourcesView;
		if (logicView == null)
		{
			logicView = new TriggerSourcesView(this, this.interfaceManager.a().ColoursConfig);
			this.view.ReplaceSubGui(logicView);
		}
		else
		{
			logicView.RebuildSourcePages();
		}
		this.shownType = this.currentType;
		this.subView = logicView;
		this.activeController = logicView.LogicPresenter;
	}

	private void ShowDigitalView()
	{
		DigitalTriggerView digitalView = this.subView as DigitalTriggerView;
		if (digitalView == null)
		{
			digitalView = new DigitalTriggerView(this, this.interfaceManager.a().ColoursConfig);
			digitalView.a().Enabled = !this.DeviceModelAdapters.a().DeviceIdentifier.a();
			this.view.ReplaceSubGui(digitalView);
		}
		else
		{
			digitalView.b();
		}
		this.shownType = this.currentType;
		this.subView = digitalView;
		this.activeController = digitalView.a();
	}

	private void ShowStandardView()
	{
		StandardTriggerView standardView = this.subView as StandardTriggerView;
		// Only a newly created view goes to ReplaceSubGui; a reused one stays in place and only
		// has its field visibility and smart views reset.
		bool isNew = standardView == null;
		if (isNew)
		{
			standardView = new StandardTriggerView();
		}
		bool threshold2Visible = false;
		bool pwqTypeVisible = false;
		bool time1Visible = false;
		bool directionVisible = true;
		// Example: LevelDropout shows the time field and hides direction, while Window and Runt
		// show a second threshold. Types with no case here throw, so Logic and Digital must be
		// routed elsewhere, as UpdateSubView does.
		switch (this.currentType)
		{
		case AdvancedTriggerType.Window:
		case AdvancedTriggerType.Runt:
			threshold2Visible = true;
			break;
		case AdvancedTriggerType.PulseWidth:
			time1Visible = true;
			pwqTypeVisible = true;
			break;
		case AdvancedTriggerType.Interval:
			time1Visible = true;
			pwqTypeVisible = true;
			break;
		case AdvancedTriggerType.WindowPulseWidth:
			threshold2Visible = true;
			time1Visible = true;
			pwqTypeVisible = true;
			break;
		case AdvancedTriggerType.LevelDropout:
			time1Visible = true;
			directionVisible = false;
			break;
		case AdvancedTriggerType.WindowDropout:
			threshold2Visible = true;
			time1Visible = true;
			directionVisible = false;
			break;
		case AdvancedTriggerType.NonAdvancedEdge:
		case AdvancedTriggerType.Edge:
			break;
		default:
			throw new NotImplementedException();
		}
		// All visibility changes, and for a new view the ReplaceSubGui call, happen between
		// SuspendControlStateUpdates and ResumeControlStateUpdates.
		standardView.SuspendControlStateUpdates();
		standardView.Threshold2Visible = threshold2Visible;
		standardView.PwqTypeVisible = pwqTypeVisible;
		standardView.Time1Visible = time1Visible;
		standardView.Time2Visible = false;
		standardView.DirectionVisible = directionVisible;
		_ = this.DeviceModelAdapters.GetTriggerController().GetTriggerAdapter().GetSources()[0];
		// A new host and controller are built on every call, even when the view is reused, and the
		// host is what becomes activeController.
		IPulseWidthHost pulseWidthHost = new IPulseWidthHost(this, standardView, this.currentType);
		PulseWidthController dwellTriggerGui = new PulseWidthController(pulseWidthHost, standardView);
		// The controller is handed to the host through a only when the time field is visible.
		if (time1Visible)
		{
			pulseWidthHost.a(dwellTriggerGui);
		}
		standardView.SetSmartView(pulseWidthHost);
		standardView.SetAdditionalSmartView(dwellTriggerGui);
		if (isNew)
		{
			this.view.ReplaceSubGui(standardView);
		}
		standardView.ResumeControlStateUpdates();
		this.shownType = this.currentType;
		this.subView = standardView;
		this.activeController = pulseWidthHost;
	}

	/// <summary>
	/// Edge and NonAdvancedEdge load the same resource into two separate Image objects.
	/// </summary>
	private static Dictionary<AdvancedTriggerType, Image> LoadTriggerImages()
	{
		Assembly executingAssembly = Assembly.GetExecutingAssembly();
		return new Dictionary<AdvancedTriggerType, Image>
		{
			{
				AdvancedTriggerType.NonAdvancedEdge,
				Image.FromStream(executingAssembly.GetManifestResourceStream("Velbebex.GarraRio.Resources.edgeT.png"))
			},
			{
				AdvancedTriggerType.Edge,
				Image.FromStream(executingAssembly.GetManifestResourceStream("Velbebex.GarraRio.Resources.edgeT.png"))
			},
			{
				AdvancedTriggerType.Window,
				Image.FromStream(executingAssembly.GetManifestResourceStream("Velbebex.GarraRio.Resources.windowT.png"))
			},
			{
				AdvancedTriggerType.PulseWidth,
				Image.FromStream(executingAssembly.GetManifestResourceStream("Velbebex.GarraRio.Resources.pulse_widthT.png"))
			},
			{
				AdvancedTriggerType.Interval,
				Image.FromStream(executingAssembly.GetManifestResourceStream("Velbebex.GarraRio.Resources.intervalT.png"))
			},
			{
				AdvancedTriggerType.WindowPulseWidth,
				Image.FromStream(executingAssembly.GetManifestResourceStream("Velbebex.GarraRio.Resources.dwellT.png"))
			},
			{
				AdvancedTriggerType.LevelDropout,
				Image.FromStream(executingAssembly.GetManifestResourceStream("Velbebex.GarraRio.Resources.dropoutT.png"))
			},
			{
				AdvancedTriggerType.WindowDropout,
				Image.FromStream(executingAssembly.GetManifestResourceStream("Velbebex.GarraRio.Resources.window_dropoutT.png"))
			},
			{
				AdvancedTriggerType.Runt,
				Image.FromStream(executingAssembly.GetManifestResourceStream("Velbebex.GarraRio.Resources.runt.png"))
			},
			{
				AdvancedTriggerType.Digital,
				Image.FromStream(executingAssembly.GetManifestResourceStream("Velbebex.GarraRio.Resources.digitalT.png"))
			},
			{
				AdvancedTriggerType.Logic,
				Image.FromStream(executingAssembly.GetManifestResourceStream("Velbebex.GarraRio.Resources.logicT.png"))
			}
		};
	}

	public void UpdateModel(bool isAdvanced, bool force)
	{
		// A call made while an update is already running returns at once and does nothing.
		if (this.IsUpdating)
		{
			return;
		}
		this.IsUpdating = true;
		if (this.DeviceModelAdapters != null)
		{
			this.DeviceModelAdapters.a().SuspendNotify();
			this.d();
			// Passing true rebuilds the type list and repopulates the view on every model update.
			this.UpdateTriggerTypes(true);
			this.UpdateSubView(force);
			if (this.activeController != null)
			{
				// When UpdateSubView rebuilt the sub-view, ModelUpdate has already run once on
				// this controller; this call runs again whenever a controller exists.
				this.activeController.ModelUpdate();
			}
			this.DeviceModelAdapters.a().ResumeNotify();
		}
		this.IsUpdating = false;
	}

	public void CloseView()
	{
		this.isShown = false;
		this.view.Close();
	}

	public void SelectTriggerType(int index)
	{
		// Out-of-range indexes, calls during an update and reselecting the current type are all
		// ignored; the IsUpdating check keeps a selection made while UpdateModel runs from
		// starting another write to the controller.
		if (!this.IsUpdating && index >= 0 && index < this.triggerTypes.Count && this.currentType != this.triggerTypes[index])
		{
			// currentType is set before the controller, and UpdateModel then reads the type back
			// from the controller to resync the list and sub-view.
			this.currentType = this.triggerTypes[index];
			this.DeviceModelAdapters.GetTriggerController().SetAdvancedType(this.currentType);
			this.UpdateModel(TriggerControl.IsAdvancedTrigger(this.DeviceModelAdapters), false);
			Log.Write(TraceLevel.Info, "Trigger Type Changed to: " + this.currentType);
		}
	}

	public void SetTriggerDescription(string triggerType, bool show)
	{
		if (show)
		{
			// Enum.Parse throws ArgumentException when triggerType names no member of the enum.
			string description = AdvancedTriggerPresenter.triggerTypeNames.GetResourceString((AdvancedTriggerType)Enum.Parse(typeof(AdvancedTriggerType), triggerType));
			this.TriggerDescription = description;
		}
		else
		{
			this.TriggerDescription = "";
		}
	}

	public void RefreshView()
	{
		// Example: the first call after construction or after CloseView finds isShown false and
		// forces a rebuild; later calls rebuild only while the logic view is current.
		bool rebuild = !this.isShown;
		this.isShown = true;
		rebuild |= this.subView is TriggerSourcesView;
		// The first argument is true only while currentType equals the enum's default value and
		// the adapters report an advanced trigger.
		this.UpdateModel(this.currentType == default(AdvancedTriggerType) && TriggerControl.IsAdvancedTrigger(this.DeviceModelAdapters), rebuild);
	}
}
