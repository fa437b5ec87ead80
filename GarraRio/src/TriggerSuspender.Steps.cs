using Velbebex.Common.Dal;

partial class TriggerSuspender
{
    /// <summary>
    /// Each suspension moves Index on by increment.
    /// </summary>
    public TriggerSuspender(int increment)
    {
        this.increment = increment;
    }

    /// <summary>
    /// The target model captures with the source's suspended trigger.
    /// </summary>
    private void a(CaptureWindow2 source, IDeviceModel target)
    {
        ((TriggerConfiguration)target.TriggerConfig).Mode = source.GetTriggerController().TriggerConfig.CurrentMode;
    }

    /// <summary>
    /// A capture still waiting for the trigger is given up, so the next one runs untriggered.
    /// </summary>
    private void a(IDeviceModel model)
    {
        model.CancelCapture();
    }

    private void a(CaptureWindow2 source)
    {
        IncrementCount();
        index += increment;
    }
}
