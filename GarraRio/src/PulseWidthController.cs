/*
 * Keeps a pulse-width condition selector in step with the trigger configuration in both
 * directions. ModelUpdate pulls the model into the view. UpdateConditions rebuilds the condition
 * list when the offered qualifier types differ from the cached pulseTypes, then selects the
 * configured pulse type. UpdateTime2Visibility then shows or hides the second time field for that
 * type. SetCondition goes the other way, writing the chosen type into the trigger configuration
 * and logging it. pulseTypeIndex is a position in the cached pulseTypes, so UpdateConditions must
 * have built that list before the index or GetPulseType is used.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Velbebex.Common.Dal;
using Velbebex.GarraRio.Properties;

internal class PulseWidthController
{
    /// <summary>
    /// Supplies the pulse-width active flag and the device model adapters that this controller
    /// reads and writes.
    /// </summary>
    private readonly IPulseWidthHost host;
    protected readonly ITriggerConditionView view;
    /// <summary>
    /// Set for the length of ModelUpdate, so a nested call made while the view is being refreshed
    /// returns at once instead of refreshing again.
    /// </summary>
    private bool updating;

    private List<PulseWidthQualifierType> pulseTypes;
    /// <summary>
    /// Position of the selected type in pulseTypes. It starts at -1 until UpdateConditions looks up
    /// the configured type.
    /// </summary>
    private int pulseTypeIndex;

    public PulseWidthController(IPulseWidthHost parent, ITriggerConditionView gui)
    {
        host = parent;
        view = gui;
        pulseTypeIndex = -1;
    }

    private void UpdateTime2Visibility()
    {
        bool flag = false;
        if (host.IsPulseWidthActive() && host.DeviceModelAdapters.GetTriggerController().GetTriggerAdapter().HasAnalogSources)
        {
            // The second time field is shown only for the GreaterThan and InRange qualifiers, and
            // only when the pulse qualifier is active on a device with analog sources.
            flag = (pulseTypes[pulseTypeIndex] == PulseWidthQualifierType.GreaterThan || pulseTypes[pulseTypeIndex] == PulseWidthQualifierType.InRange);
        }
        view.Time2Visible = flag;
    }

	private static string GetPulseTypeName(PulseWidthQualifierType typeOfPulse)
	{
		string result = string.Empty;
		switch (typeOfPulse)
		{
		case PulseWidthQualifierType.Disabled:
			result = Resources.PulseConditionDisabled();
			break;
		case PulseWidthQualifierType.LessThan:
			result = Resources.PulseConditionLessThan();
			break;
		case PulseWidthQualifierType.GreaterThan:
			result = Resources.PulseConditionGreaterThan();
			break;
		case PulseWidthQualifierType.InRange:
			result = Resources.PulseConditionInRange();
			break;
		}
		return result;
	}
	private CaptureWindow2 Adapters
	{
		get
		{
			return host.DeviceModelAdapters;
		}
	}
	public void ModelUpdate()
	{
		if (updating)
		{
			return;
		}

		updating = true;
        UpdateConditions();
        UpdateTime2Visibility();
		updating = false;
	}
	public PulseWidthQualifierType GetPulseType()
	{
		return pulseTypes[pulseTypeIndex];
	}
    private void UpdateConditions()
    {
        TriggerConfiguration triggerConfig = Adapters.GetTriggerController().TriggerConfig;

        if (triggerConfig.HasPulseQualifier == false)
        {
            return;
        }

        PulseWidthQualifierType[] pulseTypeChoices = triggerConfig.PulseTypeChoices;

        // The view's list is repopulated only when the offered choices differ from the cached
        // ones, so an unchanged model does not reset the list.
        if (UiLog.HasChanged<PulseWidthQualifierType>(pulseTypeChoices, pulseTypes))
        {
            pulseTypes = new List<PulseWidthQualifierType>(pulseTypeChoices);
            List<string> list = new List<string>(pulseTypes.Count);
            foreach (PulseWidthQualifierType item in pulseTypes)
            {
                list.Add(GetPulseTypeName(item));
            }

            view.PopulateConditions(list);
        }

        // The view is told only when the position moves. For example, with choices Disabled,
        // LessThan, GreaterThan, changing the configured type from Disabled to GreaterThan moves
        // the index from 0 to 2.
        int num = Array.IndexOf(pulseTypeChoices, Adapters.GetTriggerController().TriggerConfig.PulseType);

        if (pulseTypeIndex != num)
        {
            pulseTypeIndex = num;
            view.SetCondition(pulseTypeIndex);
        }
    }

    public void SetCondition(int index)
    {
        if (pulseTypes == null || index >= pulseTypes.Count)
        {
            return;
        }

        pulseTypeIndex = index;
        Adapters.GetTriggerController().TriggerConfig.PulseType = pulseTypes[index];
        Log.Write(TraceLevel.Info, "Pulse Type changed to: " + pulseTypes[index]);
    }
}
