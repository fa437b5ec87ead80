/*
 * Holds the accumulated state behind averaged and peak-held spectra and reports how many
 * processing ticks are still needed. ProcessingTicks reads the accumulation count under
 * m_syncRoot. InvalidateData runs under the m_readRequests lock and either clears that state or,
 * while requests are pending, only marks a flush. Flush goes straight to InvalidateData.
 */
using System;
using System.Collections.Generic;

internal partial class FftProcessor : IProcessingTimed, IDisposable
{
  private struct FftSubscription
  {
    public readonly TestResultCallback ResultCallback;
    public readonly Channel2 ChannelView;
  }

  private readonly bool m_startSuspended;
  private readonly SpectrumSettings m_channelSource;
  private SpectrumSettings m_prevChannelSource;
  private readonly AcquisitionContext m_circularBuffer;
  private readonly ChannelSource m_channelDataSource;
  private readonly object m_syncRoot;
  private float[] m_fftMax; //!< Used for peak hold
  private float[] m_previousPhase;
  private int m_numFftTraces; //!< Used for average 
  private uint m_totalAccumulate;
  private int m_needsFlush;
  private ChannelResult m_xOrigin;
  private BufferElement m_currentElement;
  private FFTMode m_currentFftMode;
  private bool m_needToInvalidateData;
  private bool m_previousFftMode;
  private bool m_isFlushing;
  private readonly List<FftSubscription> m_readRequests;

  private void Flush()
  {
    InvalidateData();
  }

  #region Implementation of IProcessingTimed
  /// <summary>
  /// Only Average and PeakHold with a current element can ask for more than one tick, and a changed
  /// source counts as nothing accumulated. Example: ElementCount 10 with 4 accumulated and
  /// NumElements 3 gives Max(3, 6) = 6; with 10 accumulated the result falls back to 1.
  /// </summary>
  public uint ProcessingTicks
  {
    get
    {
      SpectrumSettings defaultChannelSource = m_channelSource.Clone();

      BufferElement element = m_circularBuffer.CurrentElement;
      if (defaultChannelSource.GetDisplayMode() == FFTMode.Average || defaultChannelSource.GetDisplayMode() == FFTMode.PeakHold)
      {
        if (element != null )
        {
          uint totalAccumulate;

          // Get the accumulation count
          lock (m_syncRoot)
          {
            totalAccumulate = m_totalAccumulate;
          }
          
          if (SourceChanged(defaultChannelSource))
          {
            lock (m_syncRoot)
            {
              totalAccumulate = 0;
            }
          }

          // Process another element if we need to
          if (totalAccumulate < m_circularBuffer.ElementCount)
            return Math.Max((uint)m_circularBuffer.NumElements, m_circularBuffer.ElementCount - totalAccumulate);
        }
      }

      return 1;
    }
  }
  #endregion

  /// <summary>
  /// Returns early while a flush is already marked. Pending requests set the flush mark and leave
  /// the state untouched. With none pending, the peak-hold, phase, averaging, accumulation and
  /// x-origin state is cleared.
  /// </summary>
  private void InvalidateData()
  {
    lock (m_readRequests)
    {
      if (m_isFlushing)
        return;

      m_isFlushing = m_pendingRequests.Count > 0;

      if (!m_isFlushing)
      {
        m_isFlushing = false;
        m_fftMax = null;
        m_previousPhase = null;
        m_numFftTraces = 0;
        m_totalAccumulate = 0;
        m_xOrigin = null;
        m_needToInvalidateData = false;
      }
    }
  }

}
