/*
 * Internal write side for trigger settings, with one Set method for each ITriggerConfig write,
 * including the pulse qualifier's source, threshold direction and type.
 */
using Velbebex.Common.Dal;

internal interface ITriggerSetter
{
    bool SetSource(TriggerSource source);

    bool SetMode(TriggerMode mode);

    bool SetLATriggerEnabled(bool enabled);

    bool SetPreTrigger(float preTrigger);

    bool SetTimeDelayEnabled(bool enabled);

    bool SetPulseEnabled(bool enabled);

    bool SetPulseSource(TriggerSource source);

    bool SetPulseThresholdDirection(TriggerThresholdDirection thresholdEvent);

    bool SetPulseType(PulseWidthQualifierType pulseType);
}
