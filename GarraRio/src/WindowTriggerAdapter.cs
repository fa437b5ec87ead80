using Velbebex.GarraRio.DeviceConfiguration.Adapters;
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;

/// <summary>
/// Handles the widgets for the window trigger condition.
/// </summary>
internal partial class WindowTriggerAdapter : TriggerAdapterBase
{
    #region IDeviceModelAdapter2

    /// <summary>
    /// Adapter interface.
    /// 
    /// Sets the source on this adapter's sync child adapters.
    /// </summary>
    protected override void SetSourceOnChildAdapters()
    {
        // Both children share the single source, so the window thresholds and the direction stay
        // on one channel.
        ((ISourceBindable)myThresholdAdapter).SourceBindings = this.GetSources();
        ((ISourceBindable)myDirectionAdapter).SourceBindings = this.GetSources();
    }

    /// <summary>
    /// Attaches this adapter's child adapters to the device model.
    /// </summary>
    protected override void AttachChildAdaptersToDeviceModel()
    {
        myThresholdAdapter.AttachToDeviceModel();
        myDirectionAdapter.AttachToDeviceModel();
    }

    /// <summary>
    /// Detaches this adapter's child adapters from the device model.
    /// </summary>
    protected override void DetachChildAdaptersFromDeviceModel()
    {
        myThresholdAdapter.DetachFromDeviceModel();
        myDirectionAdapter.DetachFromDeviceModel();
    }

    /// <summary>
    /// Unbinds this adapter from its sources.
    /// </summary>
    protected override void DoUnbindFromSources()
    {
        myThresholdAdapter.UnbindFromSources();
        myDirectionAdapter.UnbindFromSources();
    }

    /// <summary>
    /// Binds this adapter to its sources.
    /// </summary>
    protected override void DoBindToSources()
    {
        myThresholdAdapter.BindToSources();
        myDirectionAdapter.BindToSources();
    }

    /// <summary>
    /// Sync adapters (and any sync child adapters) of this adapter.
    /// </summary>
    public override ThresholdTriggerAdapter[] SourceSyncAdapters
    {
        get { return new ThresholdTriggerAdapter[] { myThresholdAdapter }; }
    }

    /// <summary>
    /// True unless the trigger type is a simple edge.
    /// </summary>
    public override bool AllowsHysteresisConfiguration
    {
        // Hysteresis can be configured for every trigger type except a simple edge.
        get { return !(myTriggerType == AdvancedTriggerType.NonAdvancedEdge); }
    }

    /// <summary>
    /// True if this adapter has a main source; false otherwise.
    /// </summary>
    public override bool HasMainSource
    {
        get { return true; }
    }

    /// <summary>
    /// Gets the number of sources that this adapter needs.
    /// </summary>
    public override int RequiredNumSources
    {
        get { return 1; }
    }

    #endregion

    /// <summary>
    /// Gets the direction adapter.
    /// </summary>
    public override StateDirectionAdapter DirectionAdapter
    {
        get { return myDirectionAdapter; }
    }

    /// <summary>
    /// Gets the required source capabilities for this trigger type (such as window sources).
    /// </summary>
    public override SourceCapabilities RequiredSourceCapabilities
    {
        get
        {
            // Only the Window type asks the source to support windows; other types add no
            // requirement here.
            if (myTriggerType == AdvancedTriggerType.Window)
            {
                return SourceCapabilities.SourceSupportsWindow;
            }
            return SourceCapabilities.None;
        }
    }
}
