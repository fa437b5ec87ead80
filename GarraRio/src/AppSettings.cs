using System.Collections.ObjectModel;
using Velbebex.Common.Dal;

/// <summary>
/// The program's device settings: the variants, series and demo options that are enabled.
/// </summary>
internal class AppSettings : IDeviceCapabilities
{
    private readonly IDeviceCapabilities capabilities = DeviceRegistry.GetFactory();

    public ReadOnlyCollection<DeviceVariant> EnabledVariants
    {
        get { return capabilities.EnabledVariants; }
    }

    public ReadOnlyCollection<DeviceSeries> EnabledSeries
    {
        get { return capabilities.EnabledSeries; }
    }

    public bool IsAutomotiveDemo
    {
        get { return capabilities.IsAutomotiveDemo; }
    }

    public bool DemoModeAllowed
    {
        get { return capabilities.DemoModeAllowed; }
    }
}
