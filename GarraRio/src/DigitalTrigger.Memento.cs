/*
 * Adapts a logic-analyser trigger to the trigger-adapter base. Its single source is the
 * logic-analyser source index from the claimed trigger configuration, and the simple
 * logic-analyser child adapter supplies capabilities, channel state and memento state. When the
 * pulse qualifier changes or child adapters attach, the source list is reset to that index.
 * Applying settings turns the pulse qualifier off where the configuration has one. A memento
 * captures the child adapter's memento together with the trigger direction of each logic-analyser
 * source channel.
 */
using Velbebex.Common.Dal;
using System;
using System.Collections.Generic;
using System.Linq;

internal partial class DigitalTriggerAdapter : TriggerAdapterBase
{
    /// <summary>
    /// Ignores previousMemento and builds a fresh snapshot from the current state.
    /// </summary>
    public override object SaveToMemento(object previousMemento)
    {
        return new DigitalTriggerMemento(this);
    }

    void OnPulseQualifierChanged(object sender, EventArgs e)
    {
        ApplyLogicPulseSettings();
    }

    void ApplyLogicPulseSettings()
    {
        // With _suppressBind set, the reset is wrapped in unbind and bind calls; both overrides in
        // this class have empty bodies.
        if (_suppressBind)
        {
            DoUnbindFromSources();
        }

        // Resets the sources to a one-element array holding the logic-analyser source index.
        ResetSources(new List<int>
            {
                _claimedResourceManager.TriggerConfig.GetLogicAnalyserSourceIndex()
            }.ToArray());

        if (_suppressBind)
        {
            DoBindToSources();
        }
    }

    protected override void ApplySettings()
    {

        base.ApplySettings();

        // Runs after the base settings are applied, so this class sets PulseEnabled last.
        if (_claimedResourceManager.TriggerConfig.HasPulseQualifier)
        {
            _claimedResourceManager.TriggerConfig.PulseEnabled = false;
        }
    } // ApplySettings

    protected override void DoMakeSourceClaims()
    {
    }

    protected override void SetSourceOnChildAdapters()
    {
    }

    protected override void AttachChildAdaptersToDeviceModel()
    {

        // Sources are reset before the child adapter attaches.
        ApplyLogicPulseSettings();

        _simpleLogicAnalyser.OnAttach();
    }

    protected override void DetachChildAdaptersFromDeviceModel()
    {
        _simpleLogicAnalyser.OnDetach();
    }

    protected override void DoUnbindFromSources()
    {
    }

    protected override void DoBindToSources()
    {
    }

    /// <summary>
    /// Ignores the requested sources and returns the allowed set instead.
    /// </summary>
    protected override int[] ValidateSources(int[] sources)
    {
        return GetAllowedSources();
    }

    public override IEnumerable<int> SourcesInUse
    {
        get
        {
            // Keeps only base sources whose channel state the logic analyser reports as true; the
            // filtering is deferred until the result is enumerated.
            foreach (int vis in base.SourcesInUse)
            {
                if (_simpleLogicAnalyser.GetChannelState(vis))
                {
                    yield return vis;
                }
            }
        }
    }

    public override DigitalAdapter SimpleDigitalAdapter
    {
        get
        {
            return _simpleLogicAnalyser;
        }
    }

    public override int MainSource
    {
        get
        {
            return _claimedResourceManager.TriggerConfig.GetLogicAnalyserSourceIndex();
        }
    }

    /// <summary>
    /// Reports no main source even though MainSource returns an index.
    /// </summary>
    public override bool HasMainSource
    {
        get
        {
            return false;
        }
    }

    public override SourceCapabilities RequiredSourceCapabilities
    {
        get
        {
            return _simpleLogicAnalyser.Capabilities;
        }
    }

    public override int RequiredNumSources
    {
        get
        {
            // Example: 3 configured logic-analyser sources give 1, and 0 give 0.
            if (_claimedResourceManager.TriggerConfig.NumLogicAnalyserSources > 0)
            {
                return 1;
            }
            return 0;
        }
    }

    #region Nested classes

    class DigitalTriggerMemento
    {
        object _simpleLogicAnalyserState;
        Dictionary<int, Velbebex.Common.Dal.LogicAnalyserTriggerDirection> _triggerDirections;

        public DigitalTriggerMemento(DigitalTriggerAdapter digitalTrigger)
        {
            _simpleLogicAnalyserState = digitalTrigger._simpleLogicAnalyser.CreateMemento();
            var tConfig = digitalTrigger._claimedResourceManager.TriggerConfig;

            _triggerDirections = new Dictionary<int, Velbebex.Common.Dal.LogicAnalyserTriggerDirection>();
            // A channel listed twice keeps a single entry, because the indexer overwrites the
            // earlier direction.
            foreach (var digitalChannel in tConfig.LogicAnalyserSourceChannels)
            {
                _triggerDirections[digitalChannel] =
                    tConfig.GetLogicAnalyserTriggerProperties(digitalChannel).Direction;
            }
            digitalTrigger._claimedResourceManager.SuspendNotify();
            digitalTrigger._claimedResourceManager.ResumeNotify();
        }
    }

    #endregion

}
