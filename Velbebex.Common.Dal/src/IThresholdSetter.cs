/*
 * Internal write side for trigger threshold mode, hysteresis and threshold direction.
 */
using Velbebex.Common.Dal;

internal interface IThresholdSetter
{
    bool SetThresholdMode(TriggerThresholdMode mode);

    bool SetHysteresis(float hysteresis);

    bool SetThresholdDirection(TriggerThresholdDirection thresholdEvent);
}
