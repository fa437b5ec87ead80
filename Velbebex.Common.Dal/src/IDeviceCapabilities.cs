/*
 * Which device variants and series are enabled, plus demo-related permissions.
 */
using System.Collections.ObjectModel;
using Velbebex.Common.Dal;

public interface IDeviceCapabilities
{
    ReadOnlyCollection<DeviceVariant> EnabledVariants { get; }
    ReadOnlyCollection<DeviceSeries> EnabledSeries { get; }
    bool IsAutomotiveDemo { get; }
    bool DemoModeAllowed { get; }
}
