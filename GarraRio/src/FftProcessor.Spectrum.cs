using System;
using System.Collections.Generic;
using Velbebex.Common;

internal partial class FftProcessor
{
  private readonly List<FftSubscription> m_pendingRequests = new List<FftSubscription>();
  private float[] m_fftSum; //!< Used for average

  public FftProcessor(SpectrumSettings settings, AcquisitionContext circularBuffer, ChannelSource channelDataSource, bool startSuspended)
  {
    m_channelSource = settings;
    m_circularBuffer = circularBuffer;
    m_channelDataSource = channelDataSource;
    m_startSuspended = startSuspended;
    m_syncRoot = new object();
    m_readRequests = new List<FftSubscription>();
    m_currentFftMode = settings.GetDisplayMode();
  }

  /// <summary>
  /// True when the settings differ from those of the last call; the first call counts as a change.
  /// </summary>
  private bool SourceChanged(SpectrumSettings current)
  {
    lock (m_syncRoot)
    {
      bool changed = !current.Equals(m_prevChannelSource);
      m_prevChannelSource = current;
      return changed;
    }
  }

  /// <summary>
  /// The spectrum of one capture of the channel up to the band's top frequency, as the display mode
  /// sets it: this capture's magnitudes, their average or peak over the captures since the last
  /// change of settings, or the phase in degrees; in dB on the logarithmic scale.
  /// </summary>
  public ChannelResult ProcessSpectrum(ChannelResult samples, double sampleSeconds = 0)
  {
    SpectrumSettings settings = m_channelSource.Clone();
    if (SourceChanged(settings) || settings.GetDisplayMode() != m_currentFftMode)
    {
      m_needToInvalidateData = true;
    }
    if (m_needToInvalidateData)
    {
      InvalidateData();
    }
    m_currentFftMode = settings.GetDisplayMode();

    NumberArray values = samples.Samples;
    int fftSize = 2 * settings.GetNumBins();
    // The interval the unit took the capture at (0: unknown), which may be longer than the band's.
    double seconds = sampleSeconds > 0 ? sampleSeconds : 1.0 / (2.0 * settings.GetMaxFrequency());
    var interval = new UnitValue(seconds, EngineeringUnit.Seconds);
    var level = new Range<UnitValue>(new UnitValue(float.MinValue, values.Unit), new UnitValue(float.MaxValue, values.Unit));
    NumberArray frequencies, spectrum;
    using (var fft = new FastFourierTransform(settings.GetWindowType(), Math.Min(values.GetValues.Length, fftSize)))
    {
      fft.ComputeSpectrum(values, values, new Range<int>(0, values.GetValues.Length - 1), fftSize, out frequencies, out spectrum, m_currentFftMode == FFTMode.Phase, interval, level);
    }

    float[] bins = spectrum.GetValues;
    // The bins up to the band's top frequency, which the indices span even where the capture's
    // own top frequency is lower.
    int bandBins = (int)Math.Round(2 * bins.Length * settings.GetMaxFrequency() * seconds);
    Array.Resize(ref bins, Math.Min(bins.Length, bandBins));
    var band = new IndexRange(0, (uint)bandBins - 1);
    lock (m_syncRoot)
    {
      switch (m_currentFftMode)
      {
        case FFTMode.Average:
          if (m_fftSum == null || m_fftSum.Length != bins.Length || m_numFftTraces == 0)
          {
            m_fftSum = new float[bins.Length];
            m_numFftTraces = 0;
          }
          m_numFftTraces++;
          for (int i = 0; i < bins.Length; i++)
          {
            m_fftSum[i] += bins[i];
            bins[i] = m_fftSum[i] / m_numFftTraces;
          }
          m_totalAccumulate++;
          break;
        case FFTMode.PeakHold:
          if (m_fftMax == null || m_fftMax.Length != bins.Length)
          {
            m_fftMax = (float[])bins.Clone();
          }
          for (int i = 0; i < bins.Length; i++)
          {
            m_fftMax[i] = Math.Max(m_fftMax[i], bins[i]);
            bins[i] = m_fftMax[i];
          }
          m_totalAccumulate++;
          break;
        case FFTMode.Phase:
          m_previousPhase = bins;
          break;
      }
    }
    // The logarithmic scale (0) shows the magnitudes in dB of the log unit's reference.
    if (settings.GetScaleType() == 0 && m_currentFftMode != FFTMode.Phase)
    {
      FastFourierTransform.ConvertToDecibels(bins, settings.GetLogReference());
      return new ChannelResult(new NonEquidistantArray(bins, EngineeringUnit.Decibel), band, samples.BufferIndex);
    }
    return new ChannelResult(new NonEquidistantArray(bins, spectrum.Unit), band, samples.BufferIndex);
  }

  public void Dispose()
  {
    lock (m_readRequests)
    {
      m_readRequests.Clear();
      m_pendingRequests.Clear();
    }
  }
}
