/*
 * Runs a progressive block capture. Configure sizes the raw buffers and trigger state from the
 * device model and must come first. StartProgressive then creates the ring and capture buffers and
 * starts both the sink and a 100 ms timer. Each tick pulls the latest data and reports to the
 * callback if ProcessBlock or FinishRequested has set m_dataReady since the last report. The run
 * ends in StopRun, either at the last collection or through Finish.
 */
using System;
using System.Threading;
using System.Timers;
using Velbebex.Common.Dal;

public partial class ProgressiveCapture
{
  #region Constructors

  public ProgressiveCapture(Action<ProgressiveCapture> progressiveCaptureCallback)
  {
    m_progressiveCaptureUpdate = progressiveCaptureCallback;
    m_progressiveCaptureTimer = new System.Timers.Timer();
    m_progressiveCaptureTimer.Elapsed += OnProgressiveCaptureTimer;
    m_progressiveCaptureTimer.Interval = 100;
  }
  #endregion Constructors

  #region Data

  private IProgressiveBlockSink m_captureController;
  private uint m_numSamples;
  private uint m_numAggregateValues;
  private int m_estimatedTriggerPosition;
  private CaptureBuffer m_captureBufferManager;
  IDeviceModel m_deviceModel;
  private RawDataBuffers m_rawDataBuffers;
  private bool m_haveTrigger;
  private readonly System.Timers.Timer m_progressiveCaptureTimer;
  private RingBuffer _progressiveBufferManager;
  private bool m_dataReady;
  private bool m_captureCompleted;
  private float m_sampleInterval;
  private bool m_isRunning;
  private bool m_triggerArmed;
  private int m_pendingSamples;
  private int m_totalNumSamplesWritten;
  private DataBuffer m_window;
  private Action<ProgressiveCapture> m_progressiveCaptureUpdate;
  #endregion Data

  #region Public Methods

  public IDeviceModel DeviceModel
  {
    get { return m_deviceModel; }
  }

  /// <summary>
  /// Prepares the buffers for a progressive capture.
  /// </summary>
  /// <param name="deviceModel"></param>
  /// <param name="numSamples"></param>
  /// <param name="samplingProvider"></param>
  public void Configure(IDeviceModel deviceModel, uint numSamples, SamplingProvider samplingProvider)
  {
    m_deviceModel = deviceModel;
    m_numAggregateValues = (uint)m_deviceModel.SamplingConfig.CurrentNumSamples;
    m_numSamples = calculateAggregationLevel(numSamples, m_numAggregateValues);
    // n samples have n - 1 gaps between them, so a 1 s collection time over 1001 samples gives
    // 0.001 s.
    m_sampleInterval = m_deviceModel.SamplingConfig.CalculateCollectionTime().Value / (m_numSamples - 1);
    m_samplingProvider = samplingProvider;

    //Calculate the required size of buffers 
    m_rawDataBuffers = new RawDataBuffers(m_deviceModel.NumChannels, m_deviceModel.NumLogicAnalysers);
    m_rawDataBuffers.AllocateAnalogBuffers(m_deviceModel, m_numSamples);
    m_rawDataBuffers.AllocateDigitalBuffers(m_deviceModel, m_numSamples);

    //Is there a trigger?
    m_triggerArmed = m_deviceModel.TriggerConfig.CurrentMode != TriggerMode.None;
    // Without a trigger mode the capture counts as already triggered, so AddObservations resets
    // the ring buffer limit from the first block, and streaming writes each block from offset 0.
    m_haveTrigger = !m_triggerArmed;

    //The progressive buffer needs to know how many pre-trigger observations will be captured
    m_estimatedTriggerPosition = estimatePreTrigger();
  }

  public void StartProgressive(IProgressiveBlockSink captureController)
  {
    m_captureCompleted = false;
    m_totalNumSamplesWritten = 0;
    _progressiveBufferManager = new RingBuffer(m_rawDataBuffers, (int)m_numSamples);
    // Until a trigger is seen, the ring buffer's limit is the estimated pre-trigger count.
    if (m_triggerArmed && m_estimatedTriggerPosition >= 0) _progressiveBufferManager.SetLimit(m_estimatedTriggerPosition);
    m_pendingSamples = m_estimatedTriggerPosition;
    m_isRunning = true;
    m_captureController = captureController;
    m_captureBufferManager = new CaptureBuffer((int)m_numAggregateValues, this);
    // Argument order matters: the device's raw count goes in as NumSamples and the reduced count
    // as NumAggregateValues, so the request's AggregationLevel equals the factor from
    // calculateAggregationLevel (10000 and 3333 give 3).
    m_captureController.StartProgressiveBlock(
      new ProgressiveBlockRequest(m_deviceModel, m_numAggregateValues, 
      m_numSamples, (uint)SampleIntervalNs));
    // Start a timer for periodically updating the display
    m_progressiveCaptureTimer.Start();
  }

  private void OnProgressiveCaptureTimer(object sender, ElapsedEventArgs e)
  {
    // The timer is stopped while the tick works, so a slow collection or callback is not
    // overlapped by the next Elapsed event.
    m_progressiveCaptureTimer.Stop();
    if (!m_isRunning) return;
    m_captureController.CollectLatest(m_captureBufferManager);
    //only report back when new data has arrived since the last update
    if (m_dataReady)
    {
      if (m_progressiveCaptureUpdate != null)
      {
        m_progressiveCaptureUpdate(this);
      }
      if (m_captureBufferManager.IsLastCollection)
      {
        StopRun();
      }
      else
      {
        m_dataReady = false;
      }
    }
    // Also reached after StopRun, so the timer restarts once; that next tick sees m_isRunning
    // false and returns without restarting it, which ends the ticks.
    m_progressiveCaptureTimer.Start();
  }

  public void Finish()
  {
    if (!m_isRunning) return;
    StopRun();
  }

  public void ProcessBlock(ISourceBuffers buffersCompleted, int bufferLength)
  {
    //Forward to the right buffer (triggered or streaming)
    if (m_estimatedTriggerPosition >= 0)
    {
      AddObservations(bufferLength, buffersCompleted);
    }
    else
    {
      AddObservationsStreaming(bufferLength, buffersCompleted);
    }

    m_dataReady = true;
  }

  public bool FinishRequested
  {
    // Any assignment, whatever its value, marks the capture completed and sets m_dataReady, so the
    // next tick reports even without a new block.
    set
    {
      m_captureCompleted = true;
      m_dataReady = m_captureCompleted;
    }
  }

  /// <summary>
  /// Clears m_isRunning before telling the sink to complete; the flag passed is true only if
  /// FinishRequested was assigned after StartProgressive cleared it.
  /// </summary>
  private void StopRun()
  {
    //Stop all event handlers & timers
    m_progressiveCaptureTimer.Stop();
    m_isRunning = false;
    Thread.Sleep(50);
    //Cleanup
    m_captureController.CompleteBlock(m_captureCompleted);
  }

  #endregion Public Methods

  #region Progressive Capture

  public void SetWindow(int limit)
  {
    m_window = new DataBuffer(m_deviceModel, 0, (uint)limit);
  }

  public DataBuffer CaptureState
  {
    get
    {
      return m_window;
    }
  }

  public ChannelMask Channels
  {
    get { return m_captureBufferManager.Channels; }
  }

  private int estimatePreTrigger()
  {
    // Pre-trigger is taken as a percentage of the buffered count and truncated, so 2000 samples at
    // 25 give 500.
    return (int)(m_numSamples * m_deviceModel.TriggerConfig.CurrentPreTrigger / 100f);
  }

  private long SampleIntervalNs
  {
    get
    {
      return (long)System.Math.Round(SampleInterval.Value * 1e9);
    }
  }

  public int SamplesTaken
  {
    get
    {
      return _progressiveBufferManager.LockedCount;
    }
  }
  #endregion Progressive Capture

  #region Static Helpers

  static uint calculateAggregationLevel(uint desired, uint available)
  {
    // The factor is available / desired with a minimum of 1, and the result is available / factor.
    // For example, 10000 and 3000 give factor 3 and 3333 samples, while 2000 and 3000 give factor
    // 1 and 2000; a desired of 0 throws.
    uint maxAgg = System.Math.Max(available / desired, 1);
    return available / maxAgg;
  }

  #endregion Static Helpers


  #region Buffering of incoming data into size required by UI

  private void AddObservations(int bufferLength, ISourceBuffers bufferManager)
  {
    if (m_haveTrigger)
    {
      _progressiveBufferManager.ResetLimit();
    }
    else if (m_captureBufferManager.HasTriggered)
    {
      m_haveTrigger = true;
      // On the first triggered block the limit becomes pre-trigger plus the samples after the
      // trigger index, e.g. 500 + (1000 - 400) = 1100; later blocks reset the limit.
      int samplesAfterTrigger = bufferLength - m_captureBufferManager.TriggerIndex;
      _progressiveBufferManager.SetLimit(m_estimatedTriggerPosition + samplesAfterTrigger);
    }
    _progressiveBufferManager.Write(bufferManager, bufferLength);
  }

  private void AddObservationsStreaming(int bufferLength, ISourceBuffers bufferManager)
  {
    if (m_haveTrigger)
    {
      StreamBuffer(0, bufferLength, bufferManager);
      return;
    }
    if (m_captureBufferManager.HasTriggered)
    {
      m_haveTrigger = true;
      StreamBuffer(m_captureBufferManager.TriggerIndex, bufferLength - m_captureBufferManager.TriggerIndex, bufferManager);
    }
  }

  private void StreamBuffer(int offset, int newAmount, ISourceBuffers bufferManager)
  {
    //Samples still owed to the pre-trigger are skipped until the count turns positive
    m_pendingSamples += newAmount;
    // Example: starting at -300, a 200-sample block leaves -100 and writes nothing. A following
    // 250-sample block gives 150, so writing starts 100 samples in and covers the last 150. After
    // that the count restarts at 0 and whole blocks are written.
    if (m_pendingSamples > 0)
    {
      bufferManager.SetSourceOffset(offset + (newAmount - m_pendingSamples));
      _progressiveBufferManager.Write(bufferManager, m_pendingSamples);
      m_totalNumSamplesWritten += m_pendingSamples;
      m_pendingSamples = 0;
    }
  }

  #endregion Buffering of incoming data into size required by UI
}
