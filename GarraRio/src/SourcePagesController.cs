/*
 * Builds the per-source settings pages of the trigger sources view, keeps them updated, and
 * forwards simple logic settings to the trigger adapter's logic adapter. BuildPages clears the
 * view's tabs and asks the view for one page per analog source. It picks the input-channel variant
 * when the source is configured as an input channel, and adds one logic analyser page when the
 * device lists logic analyser sources. The controllers the view returns are kept in pages.
 * ModelUpdate first refreshes the tested check boxes and the logic operation, then passes the
 * update to every page. The Set methods write view changes into the logic adapter.
 */
using System.Collections.Generic;
using Velbebex.Common.Dal.Settings;
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;

internal class SourcePagesController : IEnableable, IController
{
	private readonly IInputSettingsView view;
	private readonly IDeviceModelProvider modelProvider;
	/// <summary>
	/// Controllers of the pages now shown, in the order their tabs were added. BuildPages empties
	/// and refills it.
	/// </summary>
	private readonly List<IController> pages;
	public SourcePagesController(IInputSettingsView gui, IDeviceModelProvider modelProvider)
	{
		view = gui;
		this.modelProvider = modelProvider;
		pages = new List<IController>();
	}
	internal void BuildPages()
	{
		// Clearing both the controller list and the tabs first keeps them matched when the pages
		// are rebuilt.
		pages.Clear();
		view.ClearTabs();
        IEnumerable<int> numbers = modelProvider.DeviceModelAdapters.GetTriggerController().GetTriggerAdapter().AnalogSources;
		foreach (int current in numbers)
		{
            // This choice decides whether the view builds an input-channel panel or an analog
            // source panel for this source.
            bool isInputChannel = modelProvider.DeviceModelAdapters.GetTriggerController().TriggerConfig.GetSourceType(current) == TriggerChannelType.InputChannel;
            string sourceName = ChannelNames.GetSourceName(current, modelProvider.DeviceModelAdapters.a());
			pages.Add(view.CreateSourceSettingsPage(current, sourceName, isInputChannel, modelProvider));
		}
        // The logic analyser page is added only when the configuration counts logic analyser
        // sources and the adapter lists at least one.
        if (modelProvider.DeviceModelAdapters.a().TriggerConfig.NumLogicAnalyserSources > 0)
        {
            List<int> list = new List<int>();
            foreach (var num in modelProvider.DeviceModelAdapters.GetTriggerController().GetTriggerAdapter().LogicAnalysers)
            {
                list.Add(num);

            }

            if (list.Count > 0)
            {
                pages.Add(view.CreateLogicAnalyserSourceSettingsPage(modelProvider));
            }
        }
	}
	private void UpdateSourcesTested()
	{
        TriggerAdapterBase triggerAdapter = modelProvider.DeviceModelAdapters.GetTriggerController().GetTriggerAdapter();
		foreach (int current in triggerAdapter.AnalogSources)
		{
            // Each analog source's check box shows whether the logic adapter's state for that
            // source is set.
            view.SetAnalogSourceIsTested(current, triggerAdapter.SimpleLogicAdapter.GetState(current));
		}
	}
	private void UpdateLogicOperation()
	{
		LogicTriggerAdapter simpleLogicAdapter = modelProvider.DeviceModelAdapters.GetTriggerController().GetTriggerAdapter().SimpleLogicAdapter;
		view.SetLogicOperation(simpleLogicAdapter.GetOperation());
	}
	public void Initialize()
	{
		BuildPages();
	}
	public void SetLogicEnabled(bool isEnabled)
	{
		LogicTriggerAdapter simpleLogicAdapter = modelProvider.DeviceModelAdapters.GetTriggerController().GetTriggerAdapter().SimpleLogicAdapter;
		simpleLogicAdapter.UseSimpleOperations(isEnabled);
	}
	public void SetSourceTested(int source, bool isChecked)
	{
		LogicTriggerAdapter simpleLogicAdapter = modelProvider.DeviceModelAdapters.GetTriggerController().GetTriggerAdapter().SimpleLogicAdapter;
		simpleLogicAdapter.SetState(source, isChecked);
	}
	public void SetLogicOperation(SimpleLogicOperation logicOperation)
	{
		LogicTriggerAdapter simpleLogicAdapter = modelProvider.DeviceModelAdapters.GetTriggerController().GetTriggerAdapter().SimpleLogicAdapter;
		simpleLogicAdapter.SetOperation(logicOperation);
	}
    public bool Enabled
    {
        get
        {
            return view.Enabled;
        }
        set
        {
            view.Enabled = value;
        }
    }
	public List<IController> SourcePages
	{
		get
		{
			return pages;
		}
	}
    public void ModelUpdate()
	{
		UpdateSourcesTested();
		UpdateLogicOperation();
        foreach (IController current in pages)
		{
			current.ModelUpdate();
		}
	}
}
