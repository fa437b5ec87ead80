using System.Collections.Generic;
using Velbebex.Common.Dal;

/// <summary>
/// The program's device selection: the one DeviceSelectionManager that the windows share.
/// </summary>
public class DeviceManager : DeviceSelectionManager
{
    private static readonly DeviceManager instance = new DeviceManager();

    public static DeviceManager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// The series a search may look for, the demo aside.
    /// </summary>
    public static DeviceSeries[] GetSupportedSeries()
    {
        List<DeviceSeries> series = new List<DeviceSeries>(DeviceRegistry.GetFactory().EnabledSeries);
        series.Remove(DeviceSeries.Demo);
        return series.ToArray();
    }

    public void EnumerateSupportedDevices(DeviceSeries series, DeviceIdentity directory, DeviceSeries[] prioritySeries, bool forceDemo)
    {
        EnumerateDevices(series, directory, prioritySeries, forceDemo);
    }

    /// <summary>
    /// The start-up selection prompt is offered unless the program runs as the automotive demo.
    /// </summary>
    public bool CanShowDeviceSelectionDialog()
    {
        return !DeviceRegistry.GetFactory().IsAutomotiveDemo;
    }
}
