using System;

using Velbebex.Common.Dal;
using Velbebex.GarraRio.DeviceConfiguration.Adapters;
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;

/// <summary>
/// Handles the widgets for the pulse qualified trigger condition.
/// </summary>
internal partial class PulseWidthTriggerAdapter2 : TriggerAdapterBase
{
    /// <summary>
    /// Only the four pulse-qualified types map to a style; any other type throws.
    /// </summary>
    private static PulseWidthQualifyStyle ToQualifyStyle(AdvancedTriggerType triggerType)
    {
        // Map AdvancedTriggerType to PulseWidthQualifyStyle enumeration
        switch (triggerType)
        {
            case AdvancedTriggerType.PulseWidth:
                return PulseWidthQualifyStyle.PulseWidth;
            case AdvancedTriggerType.Interval:
                return PulseWidthQualifyStyle.Interval;
            case AdvancedTriggerType.WindowPulseWidth:
                return PulseWidthQualifyStyle.WindowDwell;
            case AdvancedTriggerType.Runt:
                return PulseWidthQualifyStyle.Runt;
            default:
                throw new ArgumentOutOfRangeException("triggerType");
        }
    }

    #region IDeviceModelAdapter2

    /// <summary>
    /// Adapter interface.
    /// 
    /// Sets the source on this adapter's sync child adapters.
    /// </summary>
    protected override void SetSourceOnChildAdapters()
    {
        // Either child may be null at this point, so each one is checked before it receives the
        // sources.
        if (myThresholdAdapter != null)
        {
            ((ISourceBindable)myThresholdAdapter).SourceBindings = this.GetSources();
        }

        if (myPulseDirectionAdapter != null)
        {
            ((ISourceBindable)myPulseDirectionAdapter).SourceBindings = this.GetSources();
        }
    }

    /// <summary>
    /// Attaches this adapter's child adapters to the device model.
    /// </summary>
    protected override void AttachChildAdaptersToDeviceModel()
    {
        // Unlike SetSourceOnChildAdapters, these calls expect both children to exist by the time
        // the adapter is attached.
        myThresholdAdapter.AttachToDeviceModel();
        myPulseDirectionAdapter.AttachToDeviceModel();
    }

    /// <summary>
    /// Detaches this adapter's child adapters from the device model.
    /// </summary>
    protected override void DetachChildAdaptersFromDeviceModel()
    {
        myThresholdAdapter.DetachFromDeviceModel();
        myPulseDirectionAdapter.DetachFromDeviceModel();
    }

    /// <summary>
    /// Unbinds this adapter from its sources.
    /// </summary>
    protected override void DoUnbindFromSources()
    {
        myThresholdAdapter.UnbindFromSources();
        myPulseDirectionAdapter.UnbindFromSources();
    }

    /// <summary>
    /// Binds this adapter to its sources.
    /// </summary>
    protected override void DoBindToSources()
    {
        myThresholdAdapter.BindToSources();
        myPulseDirectionAdapter.BindToSources();
    }

    /// <summary>
    /// Sync adapters (and any sync child adapters) of this adapter.
    /// </summary>
    public override ThresholdTriggerAdapter[] SourceSyncAdapters
    {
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
    /// Gets the pulse direction adapter.
    /// </summary>
    public override PulseWidthTriggerAdapter PulseDirectionAdapter
    {
        get { return myPulseDirectionAdapter; }
    }

    /// <summary>
    /// Gets the required source capabilities for this trigger type (such as pulse width sources).
    /// </summary>
    public override SourceCapabilities RequiredSourceCapabilities
    {
        get
        {
            // The required capabilities come from the pulse direction child adapter.
            return myPulseDirectionAdapter.Capabilities;
        }
    }
}
