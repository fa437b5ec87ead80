/*
 * Carries a ChannelMask as event data; Mask returns the same instance the constructor received.
 */
using System;

public class ChannelMaskEventArgs : EventArgs
{
    private readonly ChannelMask _triggeredChannels;

    public ChannelMaskEventArgs(ChannelMask triggeredChannels)
    {
        _triggeredChannels = triggeredChannels;
    }

    public ChannelMask Mask
    {
        get { return this._triggeredChannels; }
    }
}
