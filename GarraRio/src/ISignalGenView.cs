/*
 * Contract for the signal generator's view. The Populate members push the current on/off states
 * and the wave type choices, and the Enable and SetEnabledTo members switch controls on or off.
 */
using System.Collections.ObjectModel;
using Velbebex.Common.DalDefinitions;

/// <summary>
/// The signal generator's menus as its controller fills and enables them.
/// </summary>
internal interface ISignalGenView
{
    void PopulateSiggenOn(bool on);

    /// <summary>
    /// index selects the current entry within choices.
    /// </summary>
    void PopulateWaveTypes(ReadOnlyCollection<WaveType> choices, int index);

    void PopulateSweepModeOn(bool on);

    void PopulateRepeatSignal(bool on);

    void PopulateDualSlope(bool on);

    void SetEnabledTo(bool enabled);

    void SetSweepModeOnEnabledTo(bool enabled);

    void EnableSiggenOn(bool enabled);

    void EnableWaveTypes(bool enabled);

    void EnableFrequency(bool enabled);

    void EnableAmplitude(bool enabled);

    void EnableOffset(bool enabled);

    void EnableSweepTypes(bool enabled);

    void EnableRepeatSignal(bool enabled);

    void EnableDualSlope(bool enabled);

    void EnableStopFrequency(bool enabled);

    void EnableFrequencyIncrement(bool enabled);

    void EnableTimeIncrement(bool enabled);

    void EnableArbitraryWaveform(bool enabled);

    void EnableSweepModes(bool enabled);
}
