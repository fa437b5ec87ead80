/*
 * Internal write side for signal generator flags, wave type and sweep type.
 */
using Velbebex.Common.DalDefinitions;

internal interface ISiggenSetter
{
    bool SetEnabled(bool state);

    bool SetSweepEnabled(bool state);

    bool SetRepeatEnabled(bool state);

    bool SetDualSlopeEnabled(bool state);

    bool SetWaveType(WaveType waveType);

    bool SetSweepType(IFeatureValue.SiggenSweepType type);
}
