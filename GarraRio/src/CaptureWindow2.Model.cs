using Velbebex.Common.Dal;
using Velbebex.GarraRio.Gui;

internal partial class CaptureWindow2
{
    private readonly IDeviceModel deviceModel;

    /// <summary>
    /// The adapters of one window over its device model; they follow the model once attached.
    /// </summary>
    public CaptureWindow2(IDeviceModel deviceModel, CaptureWindowType windowType)
    {
        this.deviceModel = deviceModel;
        this.windowType = windowType;
        SampleLimitAdapter scope = new SampleLimitAdapter(deviceModel);
        SpectrumSampleAdapter spectrum = new SpectrumSampleAdapter(deviceModel);
        this.SetComponents(scope, new TriggerController(deviceModel, windowType == CaptureWindowType.Spectrum ? (IConfigurationSource)spectrum : scope, scope), spectrum);
    }

    public IDeviceModel a()
    {
        return this.deviceModel;
    }

    /// <summary>
    /// A model whose device is gone must be shown again even when it is the current one.
    /// </summary>
    public bool NeedsRefresh
    {
        get { return this.deviceModel.Device == null; }
    }

    /// <summary>
    /// Only the mode's own sample adapter is attached: it sets the device's sampling.
    /// </summary>
    public void AttachComponents()
    {
        DeviceComponent idle = this.windowType == CaptureWindowType.Spectrum ? (DeviceComponent)this.scopeAdapter : this.spectrumAdapter;
        foreach (DeviceComponent component in this.components)
        {
            if (!component.IsAttached && component != idle)
            {
                component.AttachToDeviceModel();
            }
        }
        this.isAttached = true;
    }

    public void DetachComponents()
    {
        foreach (DeviceComponent component in this.components)
        {
            if (component.IsAttached)
            {
                component.DetachFromDeviceModel();
            }
        }
        this.isAttached = false;
    }

}
