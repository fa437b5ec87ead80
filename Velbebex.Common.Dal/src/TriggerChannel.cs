/*
 * Holds a trigger channel's type and index, both set once by the constructor and read-only
 * afterwards.
 */
using Velbebex.Common.Dal.Settings;
using System;

public class TriggerChannel
{
    private readonly TriggerChannelType type;
    private readonly int index;
    public TriggerChannel(TriggerChannelType type, int index)
    {
        this.type = type;
        this.index = index;
    }
    public TriggerChannelType ChannelType
    {
        get { return type; }
    }
    public int Index
    {
        get { return index; }
    }
}
