/*
 * Internal write side for stored sampling values; SamplingConfig's versions return true only when
 * the value actually changed.
 */
using Velbebex.Common;

internal interface ISamplingConfigSetter
{
    bool SetNumSamples(int numSamples);

    bool SetEtsInterleave(int interleave);

    bool SetEtsCycles(int cycles);

    bool SetUseProgressiveBlockMode(bool useProgressive);
}
