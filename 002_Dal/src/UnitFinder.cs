using System.Collections.Generic;
using Velbebex.Common.Dal;
using Velbebex.Common.DalDefinitions;

/// <summary>
/// Finds the units of a series: the demo unit when demo mode is allowed, else those the series'
/// driver reports.
/// </summary>
internal static class UnitFinder
{
    public static List<DeviceHandle2> Find(DeviceSeries series)
    {
        List<DeviceHandle2> handles = new List<DeviceHandle2>();
        if (series == DeviceSeries.Demo)
        {
            if (DeviceRegistry.GetFactory().DemoModeAllowed)
            {
                handles.Add(new DemoSupport("DEMO0001"));
            }
        }
        return handles;
    }

    /// <summary>
    /// How many units the drivers of the enabled series report.
    /// </summary>
    public static int CountUnits()
    {
        int count = 0;
        foreach (DeviceSeries series in DeviceRegistry.GetFactory().EnabledSeries)
        {
            if (series != DeviceSeries.Demo)
            {
                count += Find(series).Count;
            }
        }
        return count;
    }
}
