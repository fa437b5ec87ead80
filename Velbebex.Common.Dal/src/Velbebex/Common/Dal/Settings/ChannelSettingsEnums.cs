/*
 * Setting enums for channels and triggers, where aliases share a value with an earlier member.
 */
namespace Velbebex.Common.Dal.Settings
{
    public enum BandwidthLimit
    {
        Off,
        On
    }

    public enum DigitalIoDirection
    {
        Off,
        In,
        Out,
        Pwm,
        BinaryOut,
        /// <summary>
        /// Input and Output are the same values as In and Out, so either name compares equal.
        /// </summary>
        Input = In,
        Output = Out
    }

    public enum SAMProbe
    {
        Resistance
    }

    public enum ButtonClickType
    {
        Single,
        Double
    }

    public enum TriggerChannelType
    {
        Input,
        Aux,
        External,
        AnalogChannel = Input,
        Channel = Input,
        InputChannel = Input
    }
}
