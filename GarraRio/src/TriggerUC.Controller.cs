/*
 * Reads and writes the logic-analyser trigger state of the device model for LogicTriggerPanel.
 * Channel directions become a pattern of '0', '1', 'X', 'R' and 'F', reversed so the first
 * character belongs to the last listed source channel. Writes go the other way: the panel sends
 * one character per channel to SetChannelDirection and stores the full pattern and format index on
 * the simple logic adapter. The constructor reads those back.
 */
using System.Collections.Generic;
using System.Text;
using Velbebex.Common.Dal;

internal class TriggerPresenter : IController
{
    private readonly LogicTriggerPanel EcoState;
    private readonly IDeviceModelProvider modelProvider;
    private List<int> channelNumbers;
    private string triggerState;
    private int triggerMode;
    private SourcePagesController parentController;


    #region "Properties"
    public List<int> ChannelNumbers
    {
        get { return channelNumbers; }
    }

    public string TriggerState
    {
        get { return triggerState; }
    }

    public int TriggerMode
    {
        get { return triggerMode; }
    }
    #endregion

    /// <summary>
    /// Builds the starting pattern from the current channel directions, but prefers the pattern
    /// saved on the logic adapter when it has the same length. With no logic analyser or no source
    /// channels, the panel's editors are disabled and the state stays empty with mode 0.
    /// </summary>
    public TriggerPresenter(LogicTriggerPanel gui, IDeviceModelProvider modelProvider, SourcePagesController parentController)
    {
        channelNumbers = new List<int>();
        this.EcoState = gui;
        this.modelProvider = modelProvider;
        this.parentController = parentController;
        
        channelNumbers.Clear();
        triggerState = string.Empty;
        triggerMode = 0;
        bool setTriggerParameters = false;

        if (this.modelProvider.DeviceModelAdapters.a().NumLogicAnalysers > 0)
        {
            var portLabels = new List<char>();

            foreach (int channel in this.modelProvider.DeviceModelAdapters.a().TriggerConfig.LogicAnalyserSourceChannels)
            {
                channelNumbers.Add(channel);
                portLabels.Add(ChannelPortLabel(this.modelProvider.DeviceModelAdapters.a().TriggerConfig.GetLogicAnalyserTriggerProperties(channel).Direction));
            }
            if (channelNumbers.Count > 0)
            {
                setTriggerParameters = true;

                // Example: channels 0, 1, 2 set High, DontCare, Low give labels "1X0", reversed to
                // "0X1" with channel order 2, 1, 0.
                channelNumbers.Reverse();
                portLabels.Reverse();
                var returnChannelPortLabel = new StringBuilder();
                string savedPattern = string.Empty;
                foreach (char element in portLabels)
                {
                    returnChannelPortLabel.Append(element);
                }
                int savedMode = 0;
                LogicTriggerAdapter adapter = this.modelProvider.DeviceModelAdapters.GetTriggerController().GetTriggerAdapter().SimpleLogicAdapter;
                if (adapter != null)
                {
                    savedMode = adapter.GetChannelIndex();
                    savedPattern = adapter.GetLabel();
                }
                string pattern = returnChannelPortLabel.ToString();
                if (!string.IsNullOrEmpty(savedPattern) && savedPattern.Length == returnChannelPortLabel.Length)
                {
                    pattern = savedPattern;
                }
                triggerState = pattern;
                triggerMode = savedMode;
            }
        }
        if (!setTriggerParameters)
        {
            EcoState.SetEditorsEnabled(false);
        }
    }

    #region "Public methods"

    public void ModelUpdate()
    {
    }

    /// <summary>
    /// Forwards the enable state for a source to the parent page controller; nothing happens
    /// without a parent.
    /// </summary>
    public void SetChannelTrigger(int digitalPortNumber, bool value)
    {
        if (parentController != null)
        {
            parentController.SetSourceTested(digitalPortNumber, value);
        }
    }

    /// <summary>
    /// Only the Logic type keeps the pattern and its format; the Digital type has no logic adapter
    /// (the constructor reads them the same way).
    /// </summary>
    public void SetSimplePattern(string value)
    {
        LogicTriggerAdapter adapter = modelProvider.DeviceModelAdapters.GetTriggerController().GetTriggerAdapter().SimpleLogicAdapter;
        if (adapter != null)
        {
            adapter.SetLabel(value);
        }
    }

    /// <summary>
    /// Derives the pattern as the constructor does, but from current directions only and never from
    /// the saved label. With no channels it returns the 16-character default.
    /// </summary>
    public string BuildPattern()
    {
        var returnValue = new StringBuilder();
        var channels = new List<int>();
        var portLabels = new List<char>();
        if (modelProvider.DeviceModelAdapters.a().NumLogicAnalysers > 0)
        {
            foreach (int channel in modelProvider.DeviceModelAdapters.a().TriggerConfig.LogicAnalyserSourceChannels)
            {
                channels.Add(channel);
                portLabels.Add(ChannelPortLabel(modelProvider.DeviceModelAdapters.a().TriggerConfig.GetLogicAnalyserTriggerProperties(channel).Direction));
            }
            if (channels.Count > 0)
            {
                channels.Reverse();
                portLabels.Reverse();
                foreach (char element in portLabels)
                {
                    returnValue.Append(element);
                }
            }
        }
        if (string.IsNullOrEmpty(returnValue.ToString()))
        {
            return GetDefaultPattern(channels.Count);
        }
        return returnValue.ToString();
    }

    /// <summary>
    /// Sets one device channel's direction from a pattern character mapped by ChannelUnitFromChar.
    /// Channels without trigger properties are skipped.
    /// </summary>
    public void SetChannelDirection(char state, int value)
    {
        if (modelProvider.DeviceModelAdapters.a().TriggerConfig.GetLogicAnalyserTriggerProperties(value) != null)
        {
            modelProvider.DeviceModelAdapters.a().TriggerConfig.GetLogicAnalyserTriggerProperties(value).ApplyDirection(ChannelUnitFromChar(state));
        }
    }

    /// <summary>
    /// Stores the selected text format index on the logic adapter, where the constructor reads it
    /// back as TriggerMode.
    /// </summary>
    public void SetSimpleMode(int value)
    {
        LogicTriggerAdapter adapter = modelProvider.DeviceModelAdapters.GetTriggerController().GetTriggerAdapter().SimpleLogicAdapter;
        if (adapter != null)
        {
            adapter.SetChannelIndex(value);
        }
    }

    /// <summary>
    /// Returns 8 X's for 1 to 8 channels and 16 otherwise, including zero.
    /// </summary>
    public string GetDefaultPattern(int length)
    {
        if (length > 0 && length <= 8)
        {
            return "XXXXXXXX";
        }
        else if (length > 8)
        {
            return "XXXXXXXXXXXXXXXX";
        }
        else
        {
            return "XXXXXXXXXXXXXXXX";
        }
    }

    /// <summary>
    /// Hex counterpart of GetDefaultPattern: 2 X's for up to 8 channels and 4 otherwise, one per
    /// four characters of the default width.
    /// </summary>
    public string GetSeparatorPattern(int length)
    {
        if (length > 0 && length <= 8)
        {
            return "XX";
        }
        else if (length > 8)
        {
            return "XXXX";
        }
        else
        {
            return "XXXX";
        }
    }

    #endregion

    #region "Private methods"
    /// <summary>
    /// Converts a direction to its pattern character; any other value gives 'X'.
    /// </summary>
    private char ChannelPortLabel(LogicAnalyserTriggerDirection input)
    {
        switch (input)
        {
            case LogicAnalyserTriggerDirection.Low:
                {
                    return '0';
                }
            case LogicAnalyserTriggerDirection.High:
                {
                    return '1';
                }
            case LogicAnalyserTriggerDirection.DontCare:
                {
                    return 'X';
                }
            case LogicAnalyserTriggerDirection.Rising:
                {
                    return 'R';
                }
            case LogicAnalyserTriggerDirection.Falling:
                {
                    return 'F';
                }
        }
        return 'X';
    }

    /// <summary>
    /// Inverse of ChannelPortLabel. Matching is case-sensitive, so lowercase letters and unknown
    /// characters map to DontCare.
    /// </summary>
    private LogicAnalyserTriggerDirection ChannelUnitFromChar(char c)
    {
        switch (c)
        {
            case '0':
                {
                    return LogicAnalyserTriggerDirection.Low;
                }
            case '1':
                {
                    return LogicAnalyserTriggerDirection.High;
                }
            case 'F':
                {
                    return LogicAnalyserTriggerDirection.Falling;
                }
            case 'X':
                {
                    return LogicAnalyserTriggerDirection.DontCare;
                }
            case 'R':
                {
                    return LogicAnalyserTriggerDirection.Rising;
                }
        }

        return LogicAnalyserTriggerDirection.DontCare;
    }
    #endregion
}
