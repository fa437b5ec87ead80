using System;
using Velbebex.Common.Dal;

/// <summary>
/// A trigger as a unit with advanced triggers takes it: levels in ADC counts, pulse widths in samples.
/// In window mode Rising is leaving the window and Falling entering it. A logic trigger adds the
/// logic analyser's pattern and further sources.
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
    /// The driver's channel number of digital port 0; port n is DigitalPort0 + n, whose counts are
    /// a byte with the port's input b at bit b.
    /// </summary>
    public const int DigitalPort0 = 0x80;

    /// <summary>
    /// Per digital input (input n is bit n % 8 of port n / 8), the state or edge the logic
    /// analyser must see; null when it takes no part.
    /// </summary>
    public LogicAnalyserTriggerDirection[] Pattern;

    /// <summary>
    /// A logic trigger's further sources: with All each of them must fire at the sample this one
    /// fires, else any one of them fires the trigger.
    /// </summary>
    public TriggerCondition[] Others = new TriggerCondition[0];
    public bool All;

    /// <summary>
    /// The first sample (from 1) at which the trigger fires, over the counts of any channel
    /// (counts(channel, n)), or -1. A pattern fires where its edges come together with its states
    /// holding, or (with states only) where it comes to hold.
    /// </summary>
    public int Find(Func<int, int, short> counts, int numSamples)
    {
        if (Pattern == null && Others.Length == 0)
        {
            return Find(delegate(int n) { return counts(Channel, n); }, numSamples);
        }
        for (int i = 1; i < numSamples; i++)
        {
            bool fired = Fires(counts, i);
            foreach (TriggerCondition other in Others)
            {
                fired = All ? fired && other.Fires(counts, i) : fired || other.Fires(counts, i);
            }
            if (fired)
            {
                return i;
            }
        }
        return -1;
    }

    private bool Fires(Func<int, int, short> counts, int i)
    {
        if (Pattern == null)
        {
            return IsEvent(Direction, Mode, counts(Channel, i - 1), counts(Channel, i), Lower, Upper);
        }
        bool holds = true, heldBefore = true, edges = false;
        for (int input = 0; input < Pattern.Length; input++)
        {
            bool before = (counts(DigitalPort0 + input / 8, i - 1) >> input % 8 & 1) != 0;
            bool now = (counts(DigitalPort0 + input / 8, i) >> input % 8 & 1) != 0;
            switch (Pattern[input])
            {
                case LogicAnalyserTriggerDirection.Low:
                    holds &= !now;
                    heldBefore &= !before;
                    break;
                case LogicAnalyserTriggerDirection.High:
                    holds &= now;
                    heldBefore &= before;
                    break;
                case LogicAnalyserTriggerDirection.Rising:
                    edges = true;
                    holds &= !before && now;
                    break;
                case LogicAnalyserTriggerDirection.Falling:
                    edges = true;
                    holds &= before && !now;
                    break;
                case LogicAnalyserTriggerDirection.RisingOrFalling:
                    edges = true;
                    holds &= before != now;
                    break;
            }
        }
        return holds && (edges || !heldBefore);
    }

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
