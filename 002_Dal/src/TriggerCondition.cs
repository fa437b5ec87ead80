using System;
using Velbebex.Common.Dal;

/// <summary>
/// A trigger as a unit with advanced triggers takes it: levels in ADC counts, pulse widths in samples.
/// In window mode Rising is leaving the window and Falling entering it.
/// </summary>
public class TriggerCondition
{
    public int Channel;
    public TriggerThresholdMode Mode;
    public TriggerThresholdDirection Direction;
    public short Lower;
    public short Upper;
    public bool PulseEnabled;
    public PulseWidthQualifierType PulseType;
    public TriggerThresholdDirection PulseDirection;
    public uint PulseLower;
    public uint PulseUpper;
    public short AutoTriggerMs;

    /// <summary>
    /// The first sample (from 1) at which the trigger fires, or -1. A qualified pulse runs from the
    /// last pulse-direction event to the trigger event; a dropout (either edge, greater than) fires
    /// once no edge has followed the last one for longer than PulseLower.
    /// </summary>
    public int Find(Func<int, short> counts, int numSamples)
    {
        bool dropout = PulseDirection == TriggerThresholdDirection.RisingOrFalling && PulseType == PulseWidthQualifierType.GreaterThan;
        int pulseStart = -1;
        bool inRunt = false, reached = false;
        bool positive = Direction == TriggerThresholdDirection.PositiveRunt;
        short runtLevel = positive ? Lower : Upper;
        for (int i = 1; i < numSamples; i++)
        {
            short previous = counts(i - 1), current = counts(i);
            bool fired;
            if (positive || Direction == TriggerThresholdDirection.NegativeRunt)
            {
                fired = false;
                if (inRunt && (positive ? current >= Upper : current <= Lower))
                {
                    reached = true;
                }
                if (inRunt && IsEvent(positive ? TriggerThresholdDirection.Falling : TriggerThresholdDirection.Rising, TriggerThresholdMode.Level, previous, current, runtLevel, runtLevel))
                {
                    fired = !reached;
                    inRunt = false;
                }
                else if (IsEvent(positive ? TriggerThresholdDirection.Rising : TriggerThresholdDirection.Falling, TriggerThresholdMode.Level, previous, current, runtLevel, runtLevel))
                {
                    inRunt = true;
                    reached = false;
                }
            }
            else
            {
                fired = IsEvent(Direction, Mode, previous, current, Lower, Upper);
            }
            if (PulseEnabled)
            {
                fired = pulseStart >= 0 && (dropout ? i - pulseStart > PulseLower : fired && Qualifies(i - pulseStart));
                if (IsEvent(PulseDirection, Mode, previous, current, Lower, Upper))
                {
                    pulseStart = i;
                }
            }
            if (fired)
            {
                return i;
            }
        }
        return -1;
    }

    private bool Qualifies(int width)
    {
        switch (PulseType)
        {
            case PulseWidthQualifierType.LessThan:
                return width < PulseLower;
            case PulseWidthQualifierType.GreaterThan:
                return width > PulseLower;
            case PulseWidthQualifierType.InRange:
                return width >= PulseLower && width <= PulseUpper;
            default:
                return true;
        }
    }

    private static bool IsEvent(TriggerThresholdDirection direction, TriggerThresholdMode mode, short previous, short current, short lower, short upper)
    {
        if (mode == TriggerThresholdMode.Window)
        {
            bool wasIn = previous >= lower && previous <= upper, isIn = current >= lower && current <= upper;
            switch (direction)
            {
                case TriggerThresholdDirection.Rising:
                case TriggerThresholdDirection.Exit:
                    return wasIn && !isIn;
                case TriggerThresholdDirection.Falling:
                case TriggerThresholdDirection.Enter:
                    return !wasIn && isIn;
                case TriggerThresholdDirection.RisingOrFalling:
                    return wasIn != isIn;
                case TriggerThresholdDirection.Above:
                    return current > upper;
                case TriggerThresholdDirection.Below:
                    return current < lower;
            }
            return false;
        }
        bool rising = previous < lower && current >= lower, falling = previous > lower && current <= lower;
        switch (direction)
        {
            case TriggerThresholdDirection.Rising:
                return rising;
            case TriggerThresholdDirection.Falling:
                return falling;
            case TriggerThresholdDirection.RisingOrFalling:
                return rising || falling;
            case TriggerThresholdDirection.Above:
                return current >= lower;
            case TriggerThresholdDirection.Below:
                return current < lower;
        }
        return false;
    }
}
