/*
 * Holds the peaks found for each channel of one capture, together with the SpectrumSettings used
 * and the ready and complete flags. The slot array is sized once to channelCount. FftAnalyzer
 * fills the slots with SetChannelPeaks and then sets IsReady.
 */
using System.Diagnostics.CodeAnalysis;

internal class PeakResults
{
    private readonly int channelCount;

    private FrequencyPeak[][] channelPeaks;

    private bool isComplete;

    private bool isReady;

    private readonly SpectrumSettings settings;

    public PeakResults(int channelCount, SpectrumSettings settings)
    {
        this.channelCount = channelCount;
        this.channelPeaks = new FrequencyPeak[channelCount][];
        this.settings = settings;
    }

    /// <summary>
    /// The spectrum settings the peaks were found under.
    /// </summary>
    public SpectrumSettings GetSettings()
    {
        return settings;
    }

    public void SetChannelPeaks(int channel, FrequencyPeak[] peaks)
    {
        channelPeaks[channel] = peaks;
    }

    /// <summary>
    /// A slot that was never filled is replaced by an empty array and kept, so callers never get
    /// null. A channel outside 0 to channelCount-1 throws IndexOutOfRangeException.
    /// </summary>
    public FrequencyPeak[] GetChannelPeaks(int channel)
    {
        if (channelPeaks[channel] == null)
        {
            channelPeaks[channel] = new FrequencyPeak[0];
        }
        return channelPeaks[channel];
    }

    public bool GetIsComplete()
    {
        return isComplete;
    }

    public void SetIsComplete(bool value)
    {
        if (isComplete != value)
        {
            isComplete = value;
        }
    }

    public bool GetIsReady()
    {
        return isReady;
    }

    public void SetIsReady(bool value)
    {
        if (isReady != value)
        {
            isReady = value;
        }
    }

    public int GetChannelCount()
    {
        return channelCount;
    }
}
