/*
 * Read-only view of one capture: sample index range, down-sample ratio, over-voltage channel mask,
 * channel times, single and paired sample arrays, logic port count and capture time.
 */
using System;

public interface ICaptureData
{
    ValueRange<uint> Indexes { get; }

    uint DownSampleRatio { get; }

    ChannelMask OverVoltage { get; }

    ChannelTime[] ChannelTimes { get; }

    uint MaxNumSamples { get; }

    int NumChannels { get; }

    short[][] SingleValues { get; }

    short[][][] PairedValues { get; }

    DateTime CaptureTime { get; }

    int NumLogicPorts { get; }

    bool ChannelHasData(int channel);
}
