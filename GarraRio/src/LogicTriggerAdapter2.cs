using System;

using System.Collections.Generic;

using Velbebex.Common.Dal;
using Velbebex.GarraRio.DeviceConfiguration.Adapters;
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;

/// <summary>
/// Handles the widgets for the logic trigger condition.
/// </summary>
internal partial class LogicTriggerAdapter2 : TriggerAdapterBase
{
    public override object SaveToMemento(object previousMemento)
    {
        return new LogicTriggerMemento(this);
    }

    private void OnSourcesChanged(object sender, System.EventArgs notUsed)
    {
        this.RefreshSources();
    }

    private void RefreshSources()
    {
        // When bound, the adapter unbinds before the source set changes and binds again
        // afterwards, so no binding stays attached to a removed channel.
        if (myIsBound)
        {
            DoUnbindFromSources();
        }

        var sources = new System.Collections.Generic.List<int>(myDeviceModel.TriggerConfig.AllSourceChannels);
        this.ResetSources(sources.ToArray());

        if (myIsBound)
        {
            DoBindToSources();
        }
    }

    protected override void ApplySettings()
    {
        base.ApplySettings();

        // A logic trigger turns off any pulse qualifier after the base settings have been applied.
        if (myDeviceModel.TriggerConfig.HasPulseQualifier)
        {
            myDeviceModel.TriggerConfig.PulseEnabled = false;
        }
    }

    #region IDeviceModelAdapter

    /// <summary>
    /// Records properties of the device that this adapter manages.
    /// </summary>
    protected override void DoMakeSourceClaims()
    {
        //intentionally empty
    }

    /// <summary>
    /// Adapter interface.
    /// 
    /// Sets the source on this adapter's sync child adapters.
    /// </summary>
    protected override void SetSourceOnChildAdapters()
    {
        // intentionally empty
    }

    /// <summary>
    /// Attaches this adapter's child adapters to the device model.
    /// </summary>
    protected override void AttachChildAdaptersToDeviceModel()
    {
        // Sources are refreshed before listening starts, so the first notifications see the
        // current channel set.
        this.RefreshSources();
        mySimpleLogicAdapter.StartListening();
    }

    /// <summary>
    /// Detaches this adapter's child adapters from the device model.
    /// </summary>
    protected override void DetachChildAdaptersFromDeviceModel()
    {
        mySimpleLogicAdapter.StopListening();
    }

    /// <summary>
    /// Unbinds this adapter from its sources.
    /// </summary>
    protected override void DoUnbindFromSources()
    {
        // intentionally empty
    }

    /// <summary>
    /// Binds this adapter to its sources.
    /// </summary>
    protected override void DoBindToSources()
    {
        // intentionally empty
    }

    /// <summary>
    /// Returns the sources currently set on this adapter.
    /// </summary>
    protected override int[] ValidateSources(int[] sources)
    {
        // The requested sources are ignored; the configured set that RefreshSources applied always
        // wins.
        return this.GetSources();
    }

    /// <summary>
    /// Gets the 0-based source channel ids that take part in the logic condition.
    /// </summary>
    public override IEnumerable<int> SourcesInUse
    {
        get
        {
            // Only configured channels whose logic state is set are reported as in use.
            foreach (int source in myDeviceModel.TriggerConfig.AllSourceChannels)
            {
                if (mySimpleLogicAdapter.GetState(source))
                {
                    yield return source;
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Gets the simple logic adapter.
    /// </summary>
    public override LogicTriggerAdapter SimpleLogicAdapter
    {
        get { return mySimpleLogicAdapter; }
    }

    public override bool HasMainSource
    {
        get
        {
            // A logic condition spans several channels, so there is no main source.
            return false;
        }
    }

    /// <summary>
    /// Gets the required source capabilities for this trigger type.
    /// </summary>
    public override SourceCapabilities RequiredSourceCapabilities
    {
        get { return mySimpleLogicAdapter.Capabilities; }
    }

    /// <summary>
    /// Gets the number of sources that this logic trigger adapter needs.
    /// </summary>
    public override int RequiredNumSources
    {
        get
        {
            // The required count follows the number of configured source channels, so it can
            // change at run time.
            return myDeviceModel.TriggerConfig.SourceChannels.Count;
        }
    }

    /// <summary>
    /// A snapshot of the logic state and the per-channel directions and hysteresis, taken when the
    /// memento is created.
    /// </summary>
    private class LogicTriggerMemento
    {
        private readonly object myLogicState;
        private readonly Dictionary<int, TriggerThresholdDirection> myThresholdDirections;
        private readonly Dictionary<int, LogicAnalyserTriggerDirection> myLogicAnalyserDirections;
        private readonly Dictionary<int, float> myHysteresis;

        public LogicTriggerMemento(LogicTriggerAdapter2 logicTrigger)
        {
            myLogicState = logicTrigger.mySimpleLogicAdapter.CreateState();
            ITriggerConfig config = logicTrigger.myDeviceModel.TriggerConfig;

            myThresholdDirections = new Dictionary<int, TriggerThresholdDirection>();
            foreach (int channel in config.SourceChannels)
            {
                myThresholdDirections[channel] = config.GetTriggerProperties(channel).ThresholdDirection;
            }

            // Notifications are suspended while the hysteresis and logic analyser values are read,
            // and resumed once the reads are done.
            logicTrigger.myDeviceModel.SuspendNotify();

            myHysteresis = new Dictionary<int, float>();
            foreach (int channel in config.SourceChannels)
            {
                myHysteresis[channel] = config.GetTriggerProperties(channel).Hysteresis;
            }

            myLogicAnalyserDirections = new Dictionary<int, LogicAnalyserTriggerDirection>();
            // The logic analyser channels are read only when at least one exists; otherwise the
            // dictionary stays empty.
            if (config.NumLogicAnalyserSources > 0)
            {
                foreach (int channel in config.LogicAnalyserSourceChannels)
                {
                    myLogicAnalyserDirections[channel] = config.GetLogicAnalyserTriggerProperties(channel).Direction;
                }
            }

            logicTrigger.myDeviceModel.ResumeNotify();
        }
    }
}
