/*
 * Holds two 16-bit channel masks, where bit i set means channel i is selected. The getters expand
 * each mask into the list of selected channel indices, and HasAnyChannel is true when either mask
 * is nonzero.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

public class ChannelMask
{
    private short _capturedUntilTriggeredFlags;
    private short _captureOnceOnTriggerFlags;

    public short LowMask
    {
        get { return this._capturedUntilTriggeredFlags; }
    }

    public void SetLowMask(short mask)
    {
        this._capturedUntilTriggeredFlags = mask;
    }

    public short HighMask
    {
        get { return this._captureOnceOnTriggerFlags; }
    }

    public void SetHighMask(short mask)
    {
        this._captureOnceOnTriggerFlags = mask;
    }

    public bool HasAnyChannel
    {
        get { return (_capturedUntilTriggeredFlags != 0 || _captureOnceOnTriggerFlags != 0); }
    }

    public ReadOnlyCollection<short> CapturedUntilTriggeredChannels
    {
        get
        {
            List<short> triggeredChannels = new List<short>();

            // One pass per bit of the short. The short is widened to int before the shift, and bit
            // 15 still tests as 1 for a negative mask. For example, mask 5 (binary 101) yields [0,
            // 2]. A new collection is built on every call.
            for (short i = 0; i < 16; i++)
            {
                if (((this._capturedUntilTriggeredFlags >> i) & 1) == 1)
                {
                    triggeredChannels.Add(i);
                }
            }

            return new ReadOnlyCollection<short>(triggeredChannels);
        }
    }

    public ReadOnlyCollection<short> CaptureOnceTriggeredChannels
    {
        get
        {
            List<short> triggeredChannels = new List<short>();

            // Same expansion as CapturedUntilTriggeredChannels, applied to the high mask; for
            // example, mask 0x8000 yields [15].
            for (short i = 0; i < 16; i++)
            {
                if (((this._captureOnceOnTriggerFlags >> i) & 1) == 1)
                {
                    triggeredChannels.Add(i);
                }
            }

            return new ReadOnlyCollection<short>(triggeredChannels);
        }
    }
}
