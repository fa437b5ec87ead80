using System;

internal partial class CaptureSignature
{
    private readonly SampleRequest captureState;

    /// <summary>
    /// The data answering the request is its own decimation settings; null data means the request
    /// was cancelled.
    /// </summary>
    public CaptureSignature(IDecimationSettings data, SampleRequest captureState, int[] channelRanges, int[] channelOffsets, DateTime captureTime)
    {
        this.decimationSettings = data;
        this.captureState = captureState;
        this.channelRanges = channelRanges;
        this.channelOffsets = channelOffsets;
        this.captureTime = captureTime;
    }

    public object a()
    {
        return decimationSettings;
    }
}
