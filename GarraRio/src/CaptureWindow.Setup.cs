using System.Drawing;
using System.Windows.Forms;
using Velbebex.Common.Dal;
using Velbebex.GarraRio;
using Velbebex.GarraRio.Graphing;
using Velbebex.GarraRio.Gui;

/// <summary>
/// The capture window's set-up: the capture pipeline over the device's model, then the viewport grid.
/// </summary>
internal partial class CaptureWindow
{
  private readonly IDeviceModel device;
  private readonly DataPool dataPool;
  private int scopeSampleCount;

  /// <summary>
  /// Each part of the pipeline takes the ones made before it: data pool, buffer, auto-repeat,
  /// synchroniser, dispatcher, device monitor, auto-ranging.
  /// </summary>
  public CaptureWindow(IDeviceModel device, CaptureWindowType windowType, PropertiesPanelHost propertiesPanel, InterfaceManager interfaceManager, FileDropHandler fileDropHandler, IProgressDisplay progress)
  {
    this.device = device;
    this.windowType = windowType;
    this.propertiesPanel = propertiesPanel;
    this.lockObject = new object();
    this.deviceModelAdapters = new CaptureWindow2(device, windowType);
    this.coloursConfig = new ColourConfig();
    this.spectrumConfig = new SpectrumSettings();
    this.deviceModelAdapters.SetSpectrumSettings(this.spectrumConfig);
    this.persistanceConfig = new PersistanceConfig(this.deviceModelAdapters);
    this.filterManager = new DataSource();
    this.autoRanger = new ChannelSelection();
    this.channelRepository = new ChannelRepository(device, PreferenceStore.Instance.GetColourPreferences()[ColourPreference.Channel].ToArray());

    DataPool dataPool = new DataPool();
    this.dataPool = dataPool;
    CircularBuffer buffer = new CircularBuffer(this.deviceModelAdapters, this.filterManager, dataPool, WaveformBufferController.WaveformBufferSetting.Value);
    this.circularBuffer = buffer;
    AutoRepeatController autoRepeat = new AutoRepeatController(dataPool, progress);
    TransformRegistry scopeTransforms = new TransformRegistry(source => new CircularBufferProcessor(buffer, source));
    TransformRegistry spectrumTransforms = new TransformRegistry(source => new FftProcessor(this.spectrumConfig, buffer, source, false));
    this.synchroniser = new BufferSynchroniser(buffer, dataPool, scopeTransforms, autoRepeat);
    this.dataDispatcher = new DataDispatcher(buffer, this.synchroniser);
    this.deviceMonitor = new DevicePingMonitor(this.deviceModelAdapters, buffer, this.dataDispatcher, dataPool, this.filterManager);
    this.autoRangeDispatcher = new AutoRangeDispatcher(this.autoRanger, this.channelRepository, this.synchroniser, this.deviceModelAdapters);
    this.dataDispatcher.AddReceiver(this.autoRangeDispatcher);
    this.rateMonitor = new CaptureRateMonitor(device);
    this.dataDispatcher.AddReceiver(this.rateMonitor);
    this.testStore = new TestDataStore(buffer, this.synchroniser);
    this.dataDispatcher.AddReceiver(this.testStore);
    this.alarmController = new AlarmRegistry(interfaceManager);
    buffer.DisplayChanged += this.RefreshIfStopped;
    // Each capture written raises the capture alarm; the write that fills the last slot of the ring, the buffers-full alarm too.
    buffer.BufferWritten += delegate { this.RaiseAlarms(buffer.WriteIndex == 0); };

    ViewportFactory factory = new ViewportFactory(this.deviceModelAdapters, this.channelRepository, this.synchroniser, this.spectrumConfig, this.persistanceConfig,
      new GarraRioGraphAppearanceFactory(), scopeTransforms, spectrumTransforms, this.testStore, this.dataDispatcher, new ContextMenuStrip());
    this.viewportGrid = new ViewportPanel(factory, this.synchroniser, this.dataDispatcher, this.deviceModelAdapters, this.filterManager, fileDropHandler);
    this.viewportGrid.SelectedViewportChildChanged += this.RaiseViewportChildChanged;
  }

  /// <summary>
  /// Switches the window to another mode: the device model follows, and the views give way to one
  /// view of the new mode.
  /// </summary>
  public void SetWindowType(CaptureWindowType windowType)
  {
    // The scope's own sample count comes back after the persistence mode's fixed count.
    if (this.windowType == CaptureWindowType.Scope)
      this.scopeSampleCount = this.deviceModelAdapters.GetActiveSampleSettings().CurrentMaxNumSamples;
    this.windowType = windowType;
    this.deviceModelAdapters.SetWindowType(windowType);
    this.deviceModelAdapters.SetScopeSettings(windowType == CaptureWindowType.Persistence ? this.persistanceConfig : null);
    if (windowType == CaptureWindowType.Scope && this.scopeSampleCount > 0)
      this.deviceModelAdapters.GetActiveSampleSettings().ConfigureMaxNumSamples(this.scopeSampleCount);
    foreach (ScopeViewBase child in new System.Collections.Generic.List<ScopeViewBase>(this.ViewportChildren))
      this.RemoveViewportChild(child);
    this.AddViewType(windowType == CaptureWindowType.Spectrum ? ViewType.SpectrumView : windowType == CaptureWindowType.Persistence ? ViewType.PersistanceView : ViewType.ScopeView);
    this.RaiseViewportChildChanged();
  }

  /// <summary>
  /// Shows the captures of a data file: the buffer holds them in the file's order, the last one
  /// shown; each is shown with its own sample count and interval (where the file keeps it).
  /// </summary>
  public void Load(System.Collections.Generic.IList<CaptureData> captures)
  {
    foreach (CaptureData data in captures)
    {
      this.deviceModelAdapters.GetActiveSampleSettings().ConfigureMaxNumSamples((int)data.GetSampleCount());
      if (data.SampleSeconds > 0)
        ((SamplingConfig)this.deviceModelAdapters.a().SamplingConfig).ConfigureSamplingInterval(TimeInterval.FromNanoseconds((ulong)System.Math.Round(data.SampleSeconds * 1e9)));
      this.circularBuffer.AddElement(new DataCacheAdapter(this.deviceModelAdapters.CloneReadOnly(), this.dataPool, this.filterManager, data));
    }
    this.Update(true);
    // The toolbar, shown with the window before its captures came, takes their count and timebase.
    this.RaiseViewportChildChanged();
  }
}
