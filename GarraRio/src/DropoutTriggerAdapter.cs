using Velbebex.GarraRio.DeviceConfiguration.Adapters;

/// <summary>
/// Handles the widgets for the dropout trigger condition.
/// </summary>
internal partial class DropoutTriggerAdapter : TriggerAdapterBase
{

    #region IDeviceModelAdapter2

    /// <summary>
    /// Adapter interface.
    /// 
    /// Sets the source on this adapter's sync child adapters.
    /// </summary>
    protected override void SetSourceOnChildAdapters()
    {
        // Both child adapters receive the same source array, so the threshold and the dropout
        // direction always refer to the same channel.
        ((ISourceBindable)myThresholdAdapter).SourceBindings = this.GetSources();
        ((ISourceBindable)myDropoutAdapter).SourceBindings = this.GetSources();
    }

    /// <summary>
    /// Attaches this adapter's child adapters to the device model.
    /// </summary>
    protected override void AttachChildAdaptersToDeviceModel()
    {
        myThresholdAdapter.AttachToDeviceModel();
        myDropoutAdapter.AttachToDeviceModel();
    }

    /// <summary>
    /// Detaches this adapter's child adapters from the device model.
    /// </summary>
    protected override void DetachChildAdaptersFromDeviceModel()
    {
        myThresholdAdapter.DetachFromDeviceModel();
        myDropoutAdapter.DetachFromDeviceModel();
    }

    /// <summary>
    /// Unbinds this adapter from its sources.
    /// </summary>
    protected override void DoUnbindFromSources()
    {
        myThresholdAdapter.UnbindFromSources();
        myDropoutAdapter.UnbindFromSources();
    }

    /// <summary>
    /// Binds this adapter to its sources.
    /// </summary>
    protected override void DoBindToSources()
    {
        myThresholdAdapter.BindToSources();
        myDropoutAdapter.BindToSources();
    }

    /// <summary>
    /// This adapter makes no source claims of its own.
    /// </summary>
    protected override void DoMakeSourceClaims()
    {
    }

    /// <summary>
    /// Sync adapters (and any sync child adapters) of this adapter.
    /// </summary>
    public override ThresholdTriggerAdapter[] SourceSyncAdapters
    {
        // Only the threshold adapter is synced; the dropout adapter is not listed here.
        get { return new ThresholdTriggerAdapter[] { myThresholdAdapter }; }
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
    /// Gets the dropout direction adapter.
    /// </summary>
    public override DropoutTrigger DropoutDirectionAdapter
    {
        get { return myDropoutAdapter; }
    }

    /// <summary>
    /// Gets the required source capabilities for the dropout trigger.
    /// </summary>
    public override SourceCapabilities RequiredSourceCapabilities
    {
        get
        {
            // The required capabilities come entirely from the dropout child adapter.
            return myDropoutAdapter.Capabilities;
        }
    }
}
