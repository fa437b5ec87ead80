/*
 * Keeps the measurement list, guarded by SyncRoot, and the last capture, the histograms and the
 * processing count, guarded by m_histogramLock. Adding or editing a measurement reprocesses the
 * last capture. A statistics reset asked for while captures are being processed waits, through
 * m_resetPending, until the count reaches zero.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

internal partial class MeasurementManager
{
  private CaptureSignature m_lastCapture;

  public MeasurementManager(MarkerGroup host,
                            BufferSynchroniser provider,
                            MeasurementStore store,
                            HistogramCollection histograms,
                            DeviceModelSelector model,
                            ChannelManager channelMap,
                            TestDataStore testStore,
                            bool isDeepMemoryDeviceConnected)
  {
    m_measurementSettingsBindingList = new BindingList<Measurement>();
    MeasurementHost = host;
    Provider = provider;
    SyncRoot = new object();
    m_measurementStore = store;
    m_measurementHistograms = histograms;
    Model = model;
    m_channelMap = channelMap;
    m_testStore = testStore;
    m_isDeepMemoryDeviceConnected = isDeepMemoryDeviceConnected;
    m_sideTracker = new SideTracker();
    s_syncNodeFormatter = IgnoreSyncNode;
  }

  public void CreateAndAdd(Channel2 channel, MeasurementBase measurement, MeasurementScope scope, HarmonicSettings settings, bool histogramActive)
  {
    Measurement process = CreateMeasurementProcess(channel, measurement, m_measurementStore, settings, scope, m_isDeepMemoryDeviceConnected);
    lock (SyncRoot)
      m_measurementSettingsBindingList.Add(process);
    if (histogramActive)
      lock (m_histogramLock)
        m_measurementHistograms.AddHistogram(process);
    LogMeasurement(process, "Measurement Added");
    // Shows values for the new measurement at once. Does nothing before the first capture.
    QueueMeasurements();
  }

  public void Edit(Measurement process, Channel2 channel, MeasurementBase measurement, MeasurementScope scope, HarmonicSettings @set, bool lowpass)
  {
    process.Set(channel, measurement, scope, @set, lowpass);
    lock (SyncRoot)
    {
      int index = m_measurementSettingsBindingList.IndexOf(process);
      // ResetItem raises ListChanged for that item so that bound views refresh. This is skipped
      // when the process is not in the list.
      if (index >= 0)
        m_measurementSettingsBindingList.ResetItem(index);
    }
    LogMeasurement(process, "Measurement Edited");
    QueueMeasurements();
  }

  private void RemoveMeasurement(Measurement settings, bool log)
  {
    // A measurement that is not in the list is neither removed nor logged.
    lock (SyncRoot)
      if (!m_measurementSettingsBindingList.Remove(settings))
        return;
    if (log)
      LogMeasurement(settings, "Measurement Removed");
  }

  public void RemoveForChannel(Channel2 channelReference)
  {
    foreach (Measurement m in GetMeasurementsForChannel(channelReference))
      RemoveMeasurement(m, false);
  }

  /// <summary>
  /// Measures a new capture with every measurement, then updates the histograms.
  /// </summary>
  public void ProcessCapture(CaptureSignature capture)
  {
    Measurement[] measurements;
    lock (m_histogramLock)
    {
      m_lastCapture = capture;
      // Counted before processing, so a reset asked for in the meantime waits for this capture.
      m_buffersProcessingCount++;
    }
    lock (SyncRoot)
      measurements = new List<Measurement>(m_measurementSettingsBindingList).ToArray();
    // The finally always lowers the count. An exception from one measurement still skips the rest
    // and propagates.
    try
    {
      foreach (Measurement m in measurements)
        m.Process(capture);
    }
    finally
    {
      NewDataProcessedEventHandler();
    }
  }

  /// <summary>
  /// Measures the latest capture again, after a measurement or the rulers changed.
  /// </summary>
  public void QueueMeasurements()
  {
    CaptureSignature capture;
    lock (m_histogramLock)
    {
      m_measurementsSignalled = true;
      capture = m_lastCapture;
    }
    // Without a capture, the signalled flag stays set until a capture is processed.
    if (capture != null)
      ProcessCapture(capture);
  }

  /// <summary>
  /// A capture has been measured: the histograms take its values, and a reset asked for while it
  /// was being measured is done now.
  /// </summary>
  public void NewDataProcessedEventHandler()
  {
    lock (m_histogramLock)
    {
      m_measurementHistograms.AccumulateAll();
      m_measurementsSignalled = false;
      // Keeps the count at zero or above, since this method is public and can run without a
      // matching ProcessCapture.
      if (m_buffersProcessingCount > 0)
        m_buffersProcessingCount--;
      // Take two captures in progress with a reset pending: the first to finish leaves 1 and no
      // flush, and the second reaches 0 and flushes.
      if (m_resetPending && m_buffersProcessingCount == 0)
      {
        m_resetPending = false;
        // SyncRoot is taken inside m_histogramLock here, so nesting these locks the other way
        // elsewhere could deadlock.
        FlushStatistics();
      }
    }
  }

  /// <summary>
  /// Empties the stored values and every measurement's statistics.
  /// </summary>
  private void FlushStatistics()
  {
    m_measurementStore.FlushAll();
    lock (SyncRoot)
      foreach (Measurement m in m_measurementSettingsBindingList)
        m.Clear();
  }

  public void Dispose()
  {
    lock (SyncRoot)
      m_measurementSettingsBindingList.Clear();
  }
}
