/*
 * Coordinates one capture document: it holds the acquisition context, viewport grid, device ping
 * monitor, alarm registry, notes and properties panel and data dispatcher, and routes window-level
 * commands to them. Zoom and scale commands reach every grid child or only the selected one, while
 * print and export use the selected one. Start attaches the device adapters and then starts the
 * monitor, and Started reports whether that monitor is active, so RefreshIfStopped publishes data
 * only while it is not. Dispose calls Stop, completes pending synchroniser requests, disposes the
 * owned components and detaches the auto-range receiver from the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velbebex.GarraRio;
using Velbebex.GarraRio.Alarms;
using Velbebex.GarraRio.Gui;

internal partial class CaptureWindow : IDocumentWindow, IDisposable
{
  private ValueChangedHandler<bool> dirtyChanged;
  private readonly CaptureWindow2 deviceModelAdapters;
  private readonly ViewportPanel viewportGrid;
  private CaptureWindowType windowType;
  private readonly ColourConfig coloursConfig;
  private readonly AcquisitionContext circularBuffer;
  private readonly DevicePingMonitor deviceMonitor;
  private readonly SpectrumSettings spectrumConfig;
  private readonly PersistanceConfig persistanceConfig;
  private readonly PropertiesPanelHost propertiesPanel;
  private readonly BufferSynchroniser synchroniser;
  private readonly ChannelSelection autoRanger;
  private readonly AutoRangeDispatcher autoRangeDispatcher;
  /// <summary>
  /// IoCancel takes this lock around cancelling the acquisition context.
  /// </summary>
  private readonly object lockObject;
  private readonly DataSource filterManager;
  private readonly ChannelRepository channelRepository;
  private readonly TestDataStore testStore;
  private readonly AlarmRegistry alarmController;
  private readonly CaptureRateMonitor rateMonitor;
  private readonly DataDispatcher dataDispatcher;
  private TypedEventHandler<IDocumentWindow, bool> windowDirtyChanged;

  /// <summary>
  /// Subscriptions are forwarded to the rate monitor, so the handlers are held in its list and not
  /// in a field of this class.
  /// </summary>
  public event DebugInfoHandler<float, float, int> DebugInfoUpdated
  {
    add
    {
      this.rateMonitor.AddDebugInfoHandler(value);
    }
    remove
    {
      this.rateMonitor.RemoveDebugInfoHandler(value);
    }
  }

  public event WindowHandler ViewportChildChanged;

  /// <summary>
  /// Completes every outstanding synchroniser request; Dispose does the same right after Stop.
  /// </summary>
  public void CancelRequests()
  {
    this.synchroniser.CompleteAll();
  }

  public void EnableAllChildren(bool state)
  {
    foreach (ScopeViewBase viewportChild in this.ViewportChildren)
      viewportChild.EnableDrawUpdate = state;
  }

  public void IoCancel()
  {
    lock (this.lockObject)
    {
      this.circularBuffer.Cancel();
    }
  }

  /// <summary>
  /// Two separate dirty notifications exist: this one passes the window as sender for
  /// IDocumentWindow listeners, and RaiseDirtyChanged passes only the flag. The null check skips
  /// the call when nobody has subscribed.
  /// </summary>
  private void RaiseWindowDirtyChanged(bool isDirty)
  {
    if (this.windowDirtyChanged != null)
      this.windowDirtyChanged((IDocumentWindow) this, isDirty);
  }

  private void RaiseDirtyChanged(bool isDirty)
  {
    if (this.dirtyChanged == null)
      return;

    this.dirtyChanged(isDirty);
  }

  public void Start()
  {
    // The trigger and sample adapters write to the device only while attached.
    this.deviceModelAdapters.AttachComponents();
    // Started reads this monitor's state, so the window reports itself started only after this
    // call.
    this.deviceMonitor.Start();
  }

  /// <summary>
  /// The foreach cast requires every child to be a GraphView2, and with false a child must be
  /// selected, because the selected child is cast and used directly.
  /// </summary>
  public void ZoomFull(bool allViewports)
  {
    if (allViewports)
    {
      foreach (GraphView2 viewport in this.viewportGrid.ViewportChildren)
        viewport.GetData().ResetZoom();
    }
    else
      ((GraphView2) this.CurrentViewportChild).GetData().ResetZoom();
  }

  /// <summary>
  /// Same routing as ZoomFull, but it clears each graph's series offsets and leaves the zoom as it
  /// is.
  /// </summary>
  public void ScaleFull(bool allViewports)
  {
    if (allViewports)
    {
      foreach (GraphView2 viewport in this.viewportGrid.ViewportChildren)
        viewport.GetData().ResetSeriesOffsets();
    }
    else
      ((GraphView2) this.CurrentViewportChild).GetData().ResetSeriesOffsets();
  }

  private void RefreshViews()
  {
    // Off the UI thread the call is marshalled to OnRefreshViews, which calls back into this
    // method on the UI thread, where the check fails and the loop runs; the return keeps the
    // calling thread away from the controls.
    if (UiInvoker.IsInvokeRequired())
    {
      UiInvoker.InvokeOnUiThread((Delegate) new MethodInvoker(this.OnRefreshViews), (object[]) null);
      return;
    }

    foreach (ScopeViewBase viewportChild in this.viewportGrid.ViewportChildren)
    {
      // Children that are not GraphView2 are skipped here, unlike ZoomFull and ScaleFull, which
      // cast them.
      GraphView2 graphView = viewportChild as GraphView2;

      if (graphView != null)
      {
        graphView.EnableDrawUpdate = true;
        graphView.GetData().SetInteractive(true);
        graphView.GetData().ReloadSeries();
        // Each graph is re-enabled for drawing and interaction, its series reloaded and its
        // measurement statistics reset; a sibling graph gets the same steps except the statistics
        // reset.
        graphView.GetMeasurementHost.MeasurementManager.ResetStats();

        if (graphView.GetSiblingGraph() != null)
        {
          graphView.GetSiblingGraph().EnableDrawUpdate = true;
          graphView.GetSiblingGraph().GetData().SetInteractive(true);
          graphView.GetSiblingGraph().GetData().ReloadSeries();
        }
      }
    }
  }

  /// <summary>
  /// Every call triggers a Capture alarm for the current buffer element's id, and a BuffersFull
  /// alarm follows for the same id only when fullBuffer is true; both sources are fetched or
  /// created on demand.
  /// </summary>
  private void RaiseAlarms(bool fullBuffer)
  {
    AlarmSource source = this.alarmController.GetOrCreateSource(AlarmSourceType.Capture);
    uint element = this.circularBuffer.CurrentElement.GetId();
    this.alarmController.Trigger(source, element);

    if (!fullBuffer)
      return;

    source = this.alarmController.GetOrCreateSource(AlarmSourceType.BuffersFull);
    this.alarmController.Trigger(source, element);
  }

  public bool AlarmsEnabled
  {
    get
    {
      return this.alarmController.IsEnabled();
    }
  }

  public bool HasDevice
  {
    get
    {
      // The object cast makes the null test a reference comparison, so an operator overload on the
      // device type is bypassed; the result is false when there is no device or it is
      // disconnected.
      return (object) this.device != null && this.device.IsConnected;
    }
  }

  public ChannelSelection AutoRanger
  {
    get
    {
      return this.autoRanger;
    }
  }

  public DataSource FilterManager
  {
    get
    {
      return this.filterManager;
    }
  }

  public CaptureWindowType WindowType
  {
    get
    {
      return this.windowType;
    }
  }

  public CaptureWindow2 DeviceModelAdapters
  {
    get
    {
      return this.deviceModelAdapters;
    }
  }

  public void AddViewType(ViewType viewType)
  {
    this.viewportGrid.AddViewType(viewType);
  }

  public void RemoveViewportChild(ScopeViewBase viewportChild)
  {
    this.viewportGrid.RemoveViewportChild(viewportChild);
  }

  public IViewportGrid ViewportGrid
  {
    get
    {
      return (IViewportGrid) this.viewportGrid;
    }
  }

  public ChannelRepository ChannelRepository
  {
    get
    {
      return this.channelRepository;
    }
  }

  /// <summary>
  /// False for every real window; PropertiesPanelHost.SetCaptureWindow treats IsNull windows the
  /// same as null.
  /// </summary>
  public bool IsNull
  {
    get
    {
      return false;
    }
  }

  public IEnumerable<ScopeViewBase> ViewportChildren
  {
    get
    {
      return this.viewportGrid.ViewportChildren;
    }
  }

  public ScopeViewBase CurrentViewportChild
  {
    get
    {
      // May be null when nothing is selected; Print and ExportImage check for that.
      return this.viewportGrid.SelectedViewport.GetSelectedViewportChild();
    }
  }

  public void SetCurrentViewportChild(ScopeViewBase viewPortChild)
  {
    // Nothing happens for a null child, a missing grid or a selection the grid rejects, and focus
    // is recorded only after a successful selection.
    if (viewPortChild == null || this.viewportGrid == null || !this.viewportGrid.SetSelectedViewportChild(viewPortChild))
      return;

    this.viewportGrid.SetLastFocusedChild(viewPortChild);
  }

  /// <summary>
  /// A Persistence window accepts only the persistence view, and every other window type accepts
  /// every view except that one.
  /// </summary>
  public bool ViewIsCompatible(ViewType viewType)
  {
    if (this.WindowType == CaptureWindowType.Persistence)
      return viewType == ViewType.PersistanceView;

    return viewType != ViewType.PersistanceView;
  }

  /// <summary>
  /// Notes are written to the printer even when no child is selected, and the method then returns
  /// false. DrawNow brings the grid up to date before the child prints.
  /// </summary>
  public bool Print(DisplaySettings printer)
  {
    this.propertiesPanel.WriteNotesTo(printer);

    if (this.CurrentViewportChild != null)
    {
      this.viewportGrid.DrawNow();
      this.CurrentViewportChild.Print(printer);
      return true;
    }

    return false;
  }

  /// <summary>
  /// Each call builds a new exporter that shares this window's synchroniser.
  /// </summary>
  public DataExporter GetExporter()
  {
    return new DataExporter(this.synchroniser);
  }

  public void ExportImage(ImageRenderer image)
  {
    if (this.CurrentViewportChild == null)
      return;

    this.viewportGrid.DrawNow();
    this.CurrentViewportChild.Export(image);
  }

  public void ShowNotes(bool onlyIfAvailable)
  {
    this.propertiesPanel.ShowPanel(onlyIfAvailable);
  }

  public void ShowNotes(string notes)
  {
    this.propertiesPanel.ShowNotes(notes);
  }

  public void ShowProperties()
  {
    this.propertiesPanel.ShowPropertiesPanel();
  }

  public AcquisitionContext CircularBuffer
  {
    get
    {
      return this.circularBuffer;
    }
  }

  public SpectrumSettings SpectrumConfig
  {
    get
    {
      return this.spectrumConfig;
    }
  }

  public PersistanceConfig PersistanceConfig
  {
    get
    {
      return this.persistanceConfig;
    }
  }

  internal AlarmRegistry AlarmController
  {
    get { return this.alarmController; }
  }

  public TestDataStore TestStore
  {
    get
    {
      return this.testStore;
    }
  }

  public bool Started
  {
    get
    {
      return this.deviceMonitor.IsActive();
    }
  }

  /// <summary>
  /// While the monitor is inactive, the current data is pushed through Update with loaded set to
  /// false.
  /// </summary>
  private void RefreshIfStopped()
  {
    if (this.Started)
      return;

    this.Update(false);
  }

  private void RaiseViewportChildChanged()
  {
    if (this.ViewportChildChanged == null)
      return;

    this.ViewportChildChanged((IDocumentWindow) this);
  }

  public ColourConfig ColoursConfig
  {
    get
    {
      return this.coloursConfig;
    }
  }

  /// <summary>
  /// Stop runs before anything is disposed, and pending synchroniser requests are completed before
  /// the monitor and acquisition context are disposed. The auto-range dispatcher is only removed
  /// from the data dispatcher here, not disposed.
  /// </summary>
  public void Dispose()
  {
    this.Stop();
    this.synchroniser.CompleteAll();
    this.deviceMonitor.Dispose();
    this.circularBuffer.Dispose();
    this.viewportGrid.Dispose();
    this.coloursConfig.Dispose();
    this.filterManager.Dispose();
    this.testStore.Dispose();
    this.dataDispatcher.RemoveReceiver(this.autoRangeDispatcher);
    this.deviceModelAdapters.Dispose();
  }

  /// <summary>
  /// Drawing is re-enabled on every child before publishing, so no view has updates switched off
  /// when the data arrives.
  /// </summary>
  public void Update(bool loaded)
  {
    foreach (ScopeViewBase viewport in this.viewportGrid.ViewportChildren)
      viewport.EnableDrawUpdate = true;

    this.dataDispatcher.Publish(loaded);
  }

  public void HideNotes()
  {
    this.propertiesPanel.HidePanel();
  }

  /// <summary>
  /// MethodInvoker target that RefreshViews uses to re-enter itself on the UI thread.
  /// </summary>
  private void OnRefreshViews()
  {
    this.RefreshViews();
  }
}
