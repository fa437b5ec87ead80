/*
 * Holds the measurement list, the measurement store and the histograms, and looks up, removes and
 * logs measurements. Resetting the statistics is tied to buffer processing: under a lock shared by
 * all instances, ResetStats flushes at once when no buffers are in progress and otherwise sets a
 * pending flag. New measurements are built by a virtual factory that gives each one this manager,
 * the marker host, the buffer provider, the shared lock object and the model selected at that
 * moment.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;

internal partial class MeasurementManager : IMeasurementManager, IDisposable
{
  /// <summary>
  /// GetMeasurements hands out this list itself, so callers see it change and can change it.
  /// </summary>
  private readonly BindingList<Measurement> m_measurementSettingsBindingList;
  protected readonly MarkerGroup MeasurementHost;
  protected readonly BufferSynchroniser Provider;
  protected readonly object SyncRoot;
  private readonly MeasurementStore m_measurementStore;
  protected readonly DeviceModelSelector Model;
  private readonly HistogramCollection m_measurementHistograms;
  private readonly bool m_isDeepMemoryDeviceConnected;
  private readonly TestDataStore m_testStore;
  private readonly ChannelManager m_channelMap;
  private bool m_measurementsSignalled;
  private BufferSynchroniser.SyncNode m_syncNode;
  /// <summary>
  /// Count of buffers in progress, read under m_histogramLock when deciding whether a reset must
  /// wait.
  /// </summary>
  private int m_buffersProcessingCount;
  /// <summary>
  /// Set when a reset is deferred because buffers are still being processed.
  /// </summary>
  private bool m_resetPending;
  private static ValueChangedHandler<BufferSynchroniser.SyncNode> s_syncNodeFormatter;
  private readonly SideTracker m_sideTracker;
  /// <summary>
  /// Static, so every instance of this class takes the same lock.
  /// </summary>
  private static readonly object m_histogramLock = new object();

  /// <summary>
  /// When buffers are being processed the flush is deferred by setting m_resetPending instead of
  /// clearing the statistics at once.
  /// </summary>
  public void ResetStats()
  {
    lock (m_histogramLock)
    {
      // Example: with two buffers in progress the count is 2, so only the pending flag is set and
      // the statistics stay as they are.
      if (m_buffersProcessingCount == 0)
        FlushStatistics();
      else
        m_resetPending = true;
    }
  }

  public MeasurementStore MeasurementStore
  {
    get { return m_measurementStore; }
  }

  public HistogramCollection MeasurementHistograms
  {
    get { return m_measurementHistograms; }
  }

  private void UpdateHealth(int signalSourceIndex)
  {
    foreach (Measurement settings in m_measurementSettingsBindingList)
    {
      // Passes the same index to every measurement, in list order.
      settings.a(signalSourceIndex);
    }
  }

  private bool NewMeasurementAllowed()
  {
    // A new measurement needs either of the two marker states to be true.
    return MeasurementHost.PrimaryPair.Line1().IsFloatValueSet() || MeasurementHost.PrimaryPair.Line2().IsFloatValueSet();
  }

  private static void LogMeasurement(Measurement setting, string value)
  {
    Log.Write(TraceLevel.Info, value);
    Log.Write(TraceLevel.Info, "Name = " + setting.GetFriendlyMeasurementName);
    Log.Write(TraceLevel.Info, "Channel = " + setting.Channel);
    // A threshold of zero or below is logged as "None".
    Log.Write(TraceLevel.Info, "Threshold level = " + (setting.Threshold > 0 ? setting.Threshold.ToString() : "None"));
    Log.Write(TraceLevel.Info, "Lowpass filter = " + setting.Lowpass);
    Log.Write(TraceLevel.Info, "Measurement Complete");
  }

  protected virtual Measurement CreateMeasurementProcess(Channel2 channel,
                                                MeasurementBase measurementStrategy,
                                                MeasurementStore store,
                                                HarmonicSettings settings,
                                                Velbebex.GarraRio.ProcessingBlocks.Measurements.MeasurementScope scope,
                                                bool isDeepMemoryDeviceConnected)
  {
    // The model is read when the measurement is created, so a later model change does not reach
    // this measurement through this argument.
    Measurement newMeasurement = new Measurement(this,
                               measurementStrategy,
                               settings,
                               channel,
                               scope,
                               MeasurementHost,
                               Provider,
                               SyncRoot,
                               Model.CurrentModel,
                               isDeepMemoryDeviceConnected
                               );

    return newMeasurement;
  }

  public bool Contains(Measurement settings)
  {
    return m_measurementSettingsBindingList.Contains(settings);
  }

  public void Remove(Measurement settings)
  {
    // Passes true to RemoveMeasurement.
    RemoveMeasurement(settings, true);
  }

  /// <summary>
  /// Matches by reference, so only measurements holding this exact channel instance are returned.
  /// </summary>
  public Measurement[] GetMeasurementsForChannel(Channel2 channelReference)
  {
    ArrayList cull = new ArrayList();

    foreach (Measurement m in m_measurementSettingsBindingList)
    {
      if ((object)m.Channel == (object)channelReference)
        cull.Add(m);
    }

    // Returns an empty array when no measurement holds the channel.
    return (Measurement[])cull.ToArray(typeof(Measurement));
  }

  public BindingList<Measurement> GetMeasurements()
  {
    return m_measurementSettingsBindingList;
  }

  public void UpdateMarkers()
  {
    // Only the primary marker pair goes to the side tracker.
    m_sideTracker.Update(MeasurementHost.PrimaryPair);
  }

  /// <summary>
  /// The body is empty, so the node is ignored.
  /// </summary>
  private static void IgnoreSyncNode(BufferSynchroniser.SyncNode node)
  {
  }
}
