/*
 * Trigger enums for mode, threshold direction, threshold mode, pulse width qualifier and logic
 * analyser edge.
 */
namespace Velbebex.Common.Dal
{
    /// <summary>
    /// Values follow declaration order from 0, so inserting a member in the middle renumbers every
    /// member after it.
    /// </summary>
    public enum TriggerMode
    {
        None,
        Auto,
        Repeat,
        Single,
        Ets,
        Rapid,
        Window,
        Spectrum,
        Block,
        Advance
    }

    public enum TriggerThresholdDirection
    {
        Rising,
        Falling,
        RisingOrFalling,
        Above,
        Below,
        Enter,
        Exit,
        PositiveRunt,
        NegativeRunt
    }

    public enum TriggerThresholdMode
    {
        Level,
        Window,
        SingleNegativeOrPositive
    }

    public enum PulseWidthQualifierType
    {
        Disabled,
        LessThan,
        GreaterThan,
        InRange
    }

    public enum LogicAnalyserTriggerDirection
    {
        DontCare,
        Low,
        High,
        Rising,
        Falling,
        RisingOrFalling
    }
}
