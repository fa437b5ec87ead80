/*
 * Builds device handles for one series at a time, choosing the enumeration source and the handle
 * type by series. It counts the units of all enabled series by repeating that search.
 */
using System;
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
                // Always one demo unit under a fixed serial; each DemoSupport built takes the next
                // demo id.
                handles.Add(new DemoSupport("DEMO0001"));
            }
            return handles;
        }
        if (series == DeviceSeries.DrDaq)
        {
            foreach (string serial in ScopeDriver.NativeLoggerDriver.EnumerateUnits())
            {
                handles.Add(new DrDaqSupport(new DeviceIdentity(series, DeviceVariant.DrDaq, serial)));
            }
            return handles;
        }
        // The series name is passed as text, and each entry is read as a variant name followed by
        // a serial.
        foreach (string[] unit in ScopeDriver.NativeScopeDriver.EnumerateUnits(series.ToString()))
        {
            DeviceVariant variant;
            // Entries whose variant name does not parse are skipped rather than failing the
            // search.
            if (!Enum.TryParse(unit[0], out variant))
            {
                continue;
            }
            DeviceIdentity identity = new DeviceIdentity(series, variant, unit[1]);
            // Series other than the four listed add nothing, even when their driver reports units.
            switch (series)
            {
                case DeviceSeries.PS2000:
                    handles.Add(new DriverHandle(identity));
                    break;
                case DeviceSeries.PS4000:
                    handles.Add(new Ps4000Support(identity));
                    break;
                case DeviceSeries.PS5000:
                    handles.Add(new Ps5000Support(identity));
                    break;
                case DeviceSeries.PS6000:
                    handles.Add(new Ps6000Support(identity));
                    break;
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
            // Leaving Demo out means counting neither includes nor creates a demo unit; every
            // other series is enumerated again through Find.
            if (series != DeviceSeries.Demo)
            {
                count += Find(series).Count;
            }
        }
        return count;
    }
}
