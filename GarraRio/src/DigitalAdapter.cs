/*
 * Keeps an on/off flag for each integer channel, plus a source index and name, and can copy them
 * into a Memento and write them back. Changing a channel or restoring a memento refreshes the
 * display preferences. updatePreferences first rebuilds the channel map and then refreshes, with a
 * flag that stops re-entry while it runs.
 */
using System;
using System.Collections.Generic;
using Velbebex.Common;

partial class DigitalAdapter
{
    //Dictionary which stores information relating to each LA channel.
    private Dictionary<int, bool> bChannelState;
    private int iBitValue;
    private string sBitValueRatio;
    private bool bDisableSPIMode;
    private bool bUpdatingBitmaskPreferences;

    public event EventHandler Changed;

    public object CreateMemento()
    {
        return new Memento(this);
    }

    public void RestoreMemento(object settings)
    {
        Memento sets = (Memento)settings;
        // Only channels already in the current map take a saved value; saved keys absent from the
        // map are dropped, so a restore never adds channels.
        foreach (KeyValuePair<int, bool> c in sets.Channels)
        {
            if (bChannelState.ContainsKey(c.Key))
            {
                bChannelState[c.Key] = c.Value;
            }
        }
        iBitValue = sets.SavedSourceIndex;
        sBitValueRatio = sets.SavedSourceName;

        //Update with our settings
        updateDisplayPreferences();
    }

    public SourceCapabilities Capabilities
    {
        get { return SourceCapabilities.Digital; }
    }

    public int SourceIndex
    {
        get
        {
            return iBitValue;
        }
        set
        {
            iBitValue = value;
        }
    }

    public string SourceName
    {
        get
        {
            return sBitValueRatio;
        }
        set
        {
            sBitValueRatio = value;
        }
    }

    public bool IsEnabled
    {
        get { return bDisableSPIMode; }
    }

    public bool GetChannelState(int channel)
    {
        bool value;
        // A channel with no entry reads as off, so any unknown number gives false.
        bool keyExists = bChannelState.TryGetValue(channel, out value);
        return keyExists && value;
    }

    public void SetChannelState(int num, bool state)
    {
        // Because missing channels read as false, setting a missing channel to false returns here
        // without adding an entry or refreshing.
        if (GetChannelState(num) == state) return; // No need to change anything.

        bChannelState[num] = state;
        updateDisplayPreferences();
    }

    public void Reset()
    {
    }

    private void userSettingsChanged(EventArgs e)
    {
        if (Changed != null)
        {
            Changed(this, e);
        }
    }

    private void updatePreferences()
    {
        // The flag stays set for the whole rebuild and refresh, so a call made during that work
        // returns at once instead of recursing.
        if (bUpdatingBitmaskPreferences) return;

        bUpdatingBitmaskPreferences = true;
        updateBitmaskPreferences();
        updateDisplayPreferences();
        bUpdatingBitmaskPreferences = false;
    }

    private void updateBitmaskPreferences()
    {
        // This will clear any disabled channels not in the current logic analyser group.
        var oldChannelStates = bChannelState;
        // The map is replaced rather than edited, so at most the one logic analyser channel
        // survives. If it was stored before, its old flag is kept; otherwise it starts enabled.
        bChannelState = new Dictionary<int, bool>();
        bool dfltState = true;
        if (psm != null && psm.TriggerConfig.NumLogicAnalyserSources > 0)
        {
            int laIndex = psm.TriggerConfig.GetLogicAnalyserSourceIndex();
            if (oldChannelStates.ContainsKey(laIndex))
            {
                bChannelState[laIndex] = oldChannelStates[laIndex];
                return;
            }
            bChannelState[laIndex] = dfltState;
        }
    }
}
