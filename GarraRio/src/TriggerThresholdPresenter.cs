/*
 * Keeps one source's threshold settings view in step with that source's trigger properties.
 * ModelUpdate first pushes the threshold mode, showing the second threshold only for
 * SingleNegativeOrPositive. It then rebuilds the direction list when its labels change, and
 * finally has the view bind its controls. SetThresholdMode and SetDirection write the user's
 * choices back into the source's ChannelTrigger. The directions list matches the list the view
 * last received, so an index from the view maps straight to a direction.
 */
using System;
using System.Collections.Generic;
using Velbebex.Common.Dal;

/// <summary>
///     Controller for a trigger threshold settings view.
/// </summary>
internal class TriggerThresholdPresenter : IController
{

    readonly IThresholdTriggerView view;
    readonly IDeviceModelProvider modelProvider;
    readonly int source;
    readonly List<TriggerThresholdDirection> directions;

    /// <summary>
    /// Position in directions of the configured direction. list.IndexOf gives -1 when the
    /// configured direction is not among the choices.
    /// </summary>
    int directionIndex;
    string[] directionNames;

    public TriggerThresholdPresenter(IThresholdTriggerView gui, IDeviceModelProvider modelProvider, int source)
    {
        view = gui;
        this.modelProvider = modelProvider;
        this.source = source;
        // Whether hysteresis is shown is set once here from the configuration and not revisited in
        // ModelUpdate.
        view.HysteresisVisible = this.modelProvider.DeviceModelAdapters.GetTriggerController().TriggerConfig.GetHasConfigurableHysteresis(this.source);
        directions = new List<TriggerThresholdDirection>();

        directionNames = new string[0];
        directionIndex = 0;
    }

    private void UpdateDirections()
    {
        TriggerConfiguration triggerConfigAdapter = modelProvider.DeviceModelAdapters.GetTriggerController().TriggerConfig;
        List<TriggerThresholdDirection> list = new List<TriggerThresholdDirection>(triggerConfigAdapter.GetThresholdDirectionChoices(source));
        // The labels depend on the threshold mode as well as the choices, so switching to or from
        // SingleNegativeOrPositive can relabel the same directions.
        string[] array = TriggerDirectionNames.GetDirectionLabels(list, modelProvider.DeviceModelAdapters.GetTriggerController().TriggerConfig.GetTriggerProperties(source).ThresholdMode == TriggerThresholdMode.SingleNegativeOrPositive);

        // Directions, index and names are replaced together only when the labels change, so the
        // view's list and selection are not reset on every update.
        if (UiLog.HasChanged(array, directionNames))
        {
            directionIndex = list.IndexOf(triggerConfigAdapter.GetTriggerProperties(source).ThresholdDirection);
            directions.Clear();
            directions.AddRange(list);
            directionNames = array;
            view.PopulateDirections(directionNames);
            view.SetDirection(directionIndex);
        }
    }

    private void UpdateThresholdMode()
    {
        if (view.HasThresholdMode)
        {
            TriggerConfiguration triggerConfigAdapter = modelProvider.DeviceModelAdapters.GetTriggerController().TriggerConfig;
            TriggerThresholdMode eitherEdge = triggerConfigAdapter.GetTriggerProperties(source).ThresholdMode;
            view.SetThresholdMode(eitherEdge);
            if (view.HasThreshold2)
            {
                view.Threshold2Visible = eitherEdge == TriggerThresholdMode.SingleNegativeOrPositive;
            }
        }
    }

    public void SetThresholdMode(TriggerThresholdMode mode)
    {
        TriggerConfiguration triggerConfigAdapter = modelProvider.DeviceModelAdapters.GetTriggerController().TriggerConfig;
        TriggerConfiguration.ChannelTrigger triggerProperties = triggerConfigAdapter.GetTriggerProperties(source);
        triggerProperties.ThresholdMode = mode;
    }

    public void SetDirection(int index)
    {
        directionIndex = index;
        TriggerConfiguration triggerConfigAdapter = modelProvider.DeviceModelAdapters.GetTriggerController().TriggerConfig;
        TriggerConfiguration.ChannelTrigger triggerProperties = triggerConfigAdapter.GetTriggerProperties(source);
        // The index is a position in the list last sent to the view, which is the same order as
        // the cached directions.
        triggerProperties.ThresholdDirection = directions[directionIndex];
    }

    /// <summary>
    /// The source's trigger properties, for the view's level and hysteresis fields.
    /// </summary>
    public TriggerConfiguration.ChannelTrigger Properties
    {
        get { return modelProvider.DeviceModelAdapters.GetTriggerController().TriggerConfig.GetTriggerProperties(source); }
    }

    public void ModelUpdate()
    {
        UpdateThresholdMode();
        UpdateDirections();
        // Runs last, after the mode and the direction list are current.
        view.BindControls(false);
    }
}
