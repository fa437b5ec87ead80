using System;

partial class SampleRingBuffer {

    /// <summary>
    /// Samples kept before the trigger: the pre-trigger percentage of the block.
    /// </summary>
    static int GetRemainingPreTriggerSamples( IDeviceModel deviceModel ) {
        return (int)( deviceModel.SamplingConfig.CurrentNumSamples * deviceModel.TriggerConfig.CurrentPreTrigger / 100f );
    }

    /// <summary>
    /// Samples an auto trigger waits before it fires anyway: 100 ms worth, at least one.
    /// </summary>
    static int GetAutoTimer( ISamplingConfig samplingConfig ) {
        float intervalUs = samplingConfig.CurrentSamplingInterval.TimeUnitsToMicroseconds ();
        return Math.Max ( 1, (int)( 100000f / Math.Max ( intervalUs, 1e-3f ) ) );
    }
}
