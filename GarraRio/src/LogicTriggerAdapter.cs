/*
 * Holds the settings of a logic trigger: which sources take part, the logic operation that joins
 * them, a channel index and a label. SetOperation and SetState call Reconfigure only on a real
 * change. RestoreState always calls it. RefreshSources rebuilds the source map from the sources
 * the trigger control currently offers and then reconfigures. CreateState and RestoreState save
 * and restore these settings as an opaque memento. The static wiring list of operations is shared
 * by every instance and replaced by UseSimpleOperations.
 */
using System;
using System.Collections.Generic;

using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;
using TriggerChannelType = Velbebex.Common.Dal.Settings.TriggerChannelType;

internal partial class LogicTriggerAdapter
{
    /// <summary>
    /// Maps a source index to whether that source is used; an index missing from the map counts as
    /// unused.
    /// </summary>
    private Dictionary<int, bool> newSourcePin;

    private bool isAttached;
    /// <summary>
    /// Guards RefreshSources against re-entry while it rebuilds and reconfigures.
    /// </summary>
    private bool changeInProgress;

    private SimpleLogicOperation simpleLogicOperator;

    private int channelIndex;

    private string label;

    private EventHandler simpleLogicModeChanged;

    public object CreateState()
    {
        return new LogicAdapterState(this);
    }

    /// <summary>
    /// The argument must be an object from CreateState, or the cast throws. Only sources still in
    /// the map take their saved value: sources that disappeared since saving are ignored, and
    /// sources added since keep their current value. Reconfigure runs afterwards even when nothing
    /// differed.
    /// </summary>
    public void RestoreState(object m)
    {
        LogicAdapterState memento = (LogicAdapterState)m;

        foreach (KeyValuePair<int, bool> pair in memento.savedStates)
        {
            if (newSourcePin.ContainsKey(pair.Key))
            {
                newSourcePin[pair.Key] = pair.Value;
            }
        }

        simpleLogicOperator = memento.savedOperation;
        channelIndex = memento.savedChannelIndex;
        label = memento.savedLabel;
        Reconfigure();
    }

    private class LogicAdapterState
    {
        public readonly Dictionary<int, bool> savedStates;
        public readonly SimpleLogicOperation savedOperation;
        public readonly int savedChannelIndex;
        public readonly string savedLabel;
        /// <summary>
        /// Copies the entries into a new dictionary, so later SetState calls on the adapter do not
        /// alter the saved snapshot.
        /// </summary>
        public LogicAdapterState(LogicTriggerAdapter logicAdapter)
        {
            savedStates = new Dictionary<int, bool>();
            foreach (KeyValuePair<int, bool> kv in logicAdapter.newSourcePin)
            {
                savedStates[kv.Key] = kv.Value;
            }
            savedOperation = logicAdapter.simpleLogicOperator;
            savedChannelIndex = logicAdapter.GetChannelIndex();
            savedLabel = logicAdapter.GetLabel();
        }
    }

    /// <summary>
    /// This list is static, so UseSimpleOperations on any instance changes the list every instance
    /// sees; the static constructor starts it with all six operations.
    /// </summary>
    private static SimpleLogicOperation[] wiring;

    static LogicTriggerAdapter()
    {
        wiring = new SimpleLogicOperation[]
            {
                SimpleLogicOperation.And,
                SimpleLogicOperation.Nand,
                SimpleLogicOperation.Or,
                SimpleLogicOperation.Nor,
                SimpleLogicOperation.Xor,
                SimpleLogicOperation.Xnor
            };
    }

    public SourceCapabilities Capabilities
    {
        get
        {
            return SourceCapabilities.Logic;
        }
    }

    /// <summary>
    /// Users setting of the simple logic mode operator.
    /// </summary>
    public SimpleLogicOperation GetOperation()
    {
        return simpleLogicOperator;
    }

    /// <summary>
    /// An equal value is ignored, so Reconfigure runs only on a real change.
    /// </summary>
    public void SetOperation(SimpleLogicOperation value)
    {
        if (this.simpleLogicOperator != value)
        {
            simpleLogicOperator = value;
            Reconfigure();
        }
    }

    public int GetChannelIndex()
    {
        return channelIndex;
    }

    public void SetChannelIndex(int value)
    {
        channelIndex = value;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    /// <summary>
    /// Which sources are in use on the hardware.
    /// </summary>
    /// <param name="index">
    /// Index to retrieve <i>Use</i> state of.
    /// </param>
    /// <returns>
    /// Whether the source was in use
    /// </returns>
    public bool GetState(int index)
    {
        bool isUsed;
        bool hasState = newSourcePin.TryGetValue(index, out isUsed);
        return hasState && isUsed;
    }

    /// <summary>
    /// The comparison uses GetState, so setting false on a source absent from the map is a no-op
    /// and adds no entry.
    /// </summary>
    public void SetState(int source, bool used)
    {
        if (GetState(source) != used)
        {
            newSourcePin[source] = used;
            Reconfigure();
        }
    }

    public void ClearState()
    {
    }

    /// <summary>
    /// Passing true cuts the list down to And and Or; passing false restores the full six-entry
    /// list the static constructor sets.
    /// </summary>
    public void UseSimpleOperations(bool low)
    {
        if (low)
        {
            wiring = new SimpleLogicOperation[]
                {
                    SimpleLogicOperation.And,
                    SimpleLogicOperation.Or
                };
        }
        else
        {
            wiring = new SimpleLogicOperation[]
                {
                    SimpleLogicOperation.And,
                    SimpleLogicOperation.Nand,
                    SimpleLogicOperation.Or,
                    SimpleLogicOperation.Nor,
                    SimpleLogicOperation.Xor,
                    SimpleLogicOperation.Xnor
                };
        }
    }

    public void AddChangedHandler(EventHandler handler)
    {
        simpleLogicModeChanged += handler;
    }

    public void RemoveChangedHandler(EventHandler handler)
    {
        simpleLogicModeChanged -= handler;
    }

    private void DoSimpleLogicModeChanged(EventArgs e)
    {
        if (simpleLogicModeChanged != null)
        {
            simpleLogicModeChanged(this, e);
        }
    }

    /// <summary>
    /// If Reconfigure leads back here, the nested call is skipped because changeInProgress is still
    /// true. The map is rebuilt before Reconfigure so that Reconfigure reads the new source list.
    /// </summary>
    private void RefreshSources()
    {
        if (!changeInProgress)
        {
            changeInProgress = true;
            ReconfigureSimpleOperator();

            Reconfigure();
            changeInProgress = false;
        }
    }

    /// <summary>
    /// Any index at or above the logic analyser index is named LA. Below that, the name follows the
    /// source type, and a type other than Channel, External or Aux throws NotSupportedException.
    /// </summary>
    private string GetSourceName(int sourceIndex)
    {
        if (sourceIndex >= TriggerControl.TriggerConfig.GetLogicAnalyserSourceIndex())
        {
            return "LA";
        }
        TriggerChannelType type = TriggerControl.TriggerConfig.GetSourceType(sourceIndex);
        string str;
        switch (type)
        {
            case TriggerChannelType.Channel:
                str = ChannelNames.FormatChannelLabel(sourceIndex);
                break;
            case TriggerChannelType.External:
                str = "Ext";
                break;
            case TriggerChannelType.Aux:
                str = "Aux";
                break;
            default:
                throw new NotSupportedException();
        }
        return str;
    }

    /// <summary>
    /// True for the inverted operations Nand, Nor and Xnor; false for And, Or, Xor and anything
    /// else.
    /// </summary>
    private static bool IsOppositeOperation(SimpleLogicOperation operation)
    {
        switch (operation)
        {
            case SimpleLogicOperation.Nand:
            case SimpleLogicOperation.Nor:
            case SimpleLogicOperation.Xnor:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Rebuilds the map so it holds exactly the sources the trigger control lists for logic, plus
    /// the logic analyser source when there is one. Existing entries keep their values, and a new
    /// source defaults to used only if it is first in the list. For example, with an old map of {0:
    /// false} and sources 0, 1 and 2, the result is {0: false, 1: false, 2: false}. With an empty
    /// old map, it is {0: true, 1: false, 2: false}.
    /// </summary>
    private void ReconfigureSimpleOperator()
    {
        Dictionary<int, bool> oldChannelsTriggered = newSourcePin;

        newSourcePin = new Dictionary<int, bool>();

        bool allUnused = true;
        foreach (int i in TriggerController.GetSources(TriggerControl, SourceCapabilities.Logic))
        {
            if (oldChannelsTriggered.ContainsKey(i))
            {
                newSourcePin[i] = oldChannelsTriggered[i];
            }
            else
            {
                newSourcePin[i] = allUnused;
            }
            // After the first listed source, every later new source defaults to unused.
            allUnused = false;
        }

        if (TriggerControl != null && TriggerControl.TriggerConfig.NumLogicAnalyserSources > 0)
        {
            int index = TriggerControl.TriggerConfig.GetLogicAnalyserSourceIndex();
            if (oldChannelsTriggered.ContainsKey(index))
            {
                newSourcePin[index] = oldChannelsTriggered[index];
            }
            else
            {
                // The logic analyser source defaults to used only when no logic sources were
                // listed at all.
                newSourcePin[index] = allUnused;
            }
        }
    }

    public bool IsAttached
    {
        get
        {
            return isAttached;
        }
    }
}
