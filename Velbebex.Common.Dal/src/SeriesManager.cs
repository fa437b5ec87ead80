/*
 * Tracks device handles per device series: it enumerates a series on request, caches devices
 * reported as disconnected, and polls the Adc2xx series on a timer. Both paths end in
 * UpdateSelection or completion, which raise the callbacks. A request clears the acquisition flag,
 * and EnableAcquisition setting it mid-enumeration suppresses caching and selection. StartPolling
 * needs InstalledSeries set first, and timerLock serializes poll ticks with StopPolling.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Velbebex.Common.Dal;

public partial class SeriesManager : IDisposable
{
    /// <summary>
    /// Ordered by specificity; each level implies that all coarser levels also matched.
    /// </summary>
    private enum IdentityMatch
    {
        None,
        Series,
        Model,
        Serial
    }

    private DeviceHandle2 currentSeries;
    private readonly DeviceCollection deviceCollection;
    private bool disposed;
    private readonly ObservableFlag acquisitionEnabled;
    /// <summary>
    /// Series whose RequestSeries call is in progress; a count of one means the current call is the
    /// only one running.
    /// </summary>
    private readonly List<DeviceSeries> seriesBeingEnumerated;
    private List<DeviceSeries> allDeviceSeriesInstalled;
    private readonly List<DeviceHandle2> cachedDisconnectedDevices;
    private readonly UsbDeviceMonitor usbMonitor;
    private readonly AutoConnectService autoConnectService;
    private readonly object concurrentOperationsLock;
    private readonly Timer pollTimer;
    /// <summary>
    /// Held by OnPollTimer for the whole tick; StopPolling acquires it to wait for a running tick
    /// to end.
    /// </summary>
    private readonly object timerLock;
    private Action<bool> enumeratingChanged;
    private Action<IEnumerable<DeviceIdentity>> cachedDevicesFound;

    /// <summary>
    /// A second call returns at once; disposed is set only after the monitor and auto-connect
    /// service are disposed.
    /// </summary>
    public void Dispose()
    {
        if (disposed)
        {
            return;
        }

        Shutdown();

        ReleaseUnusedDevices();

        GC.SuppressFinalize(this);

        usbMonitor.Dispose();
        autoConnectService.Dispose();
        disposed = true;
    }

    public void Reset()
    {
        currentSeries = null;
        deviceCollection.ReleaseAll();
        foreach (DeviceHandle2 device in cachedDisconnectedDevices)
        {
            device.Shutdown();
        }

        cachedDisconnectedDevices.Clear();
    }

    private void ReleaseUnusedDevices()
    {
        deviceCollection.DisposeUnmarked();
    }

    public DeviceHandle2 CurrentSeries
    {
        get
        {
            return currentSeries;
        }
    }

    public IEnumerable<DeviceHandle2> Devices
    {
        get
        {
            return deviceCollection;
        }
    }

    public bool HasSingleDevice
    {
        get
        {
            return deviceCollection != null && deviceCollection.Count == 1;
        }
    }

    public bool HasPendingSeries
    {
        get
        {
            return cachedDisconnectedDevices.Count > 0;
        }
    }

    public bool HasMultipleSeries
    {
        get
        {
            return deviceCollection != null && deviceCollection.Count > 1;
        }
    }

    public List<DeviceSeries> InstalledSeries
    {
        set
        {
            allDeviceSeriesInstalled = value;
        }
    }

    /// <summary>
    /// Lazy iterator that reads the cached list when enumerated, so changing that list during
    /// enumeration throws InvalidOperationException.
    /// </summary>
    public IEnumerable<DeviceIdentity> CachedDeviceIdentities
    {
        get
        {
            foreach (DeviceHandle2 device in cachedDisconnectedDevices)
            {
                yield return device.Identity;
            }
        }
    }

    /// <summary>
    /// Example: same series and model but a different serial yields Model; a different series
    /// yields None even if the serial matches.
    /// </summary>
    private static IdentityMatch GetMatch(DeviceHandle2 device, DeviceIdentity identity)
    {
        IdentityMatch match = IdentityMatch.None;
        if (identity.Series == device.Identity.Series)
        {
            match = IdentityMatch.Series;
            if (identity.ModelId == device.Identity.ModelId)
            {
                match = IdentityMatch.Model;
                if (identity.SerialNumber.Equals(device.Identity.SerialNumber))
                {
                    match = IdentityMatch.Serial;
                }
            }
        }

        return match;
    }

    public void Apply(DeviceIdentity identity)
    {
        SelectBestMatch(identity, IdentityMatch.Serial);
    }

    /// <summary>
    /// Only devices not in use are dropped. Matches are gathered first and removed afterwards,
    /// since removing from a List inside its own foreach throws; cached matches are shut down as
    /// they are found.
    /// </summary>
    private void RemoveSeriesDevices(DeviceSeries series)
    {
        List<DeviceHandle2> toRemove = new List<DeviceHandle2>();
        int deviceCount = deviceCollection.Count;
        foreach (DeviceHandle2 device in deviceCollection)
        {
            if (device.Identity.Series == series && !device.IsInUse())
            {
                toRemove.Add(device);
            }
        }

        deviceCollection.RemoveRange(toRemove.ToArray());

        int cachedCount = cachedDisconnectedDevices.Count;
        toRemove.Clear();
        foreach (DeviceHandle2 device in cachedDisconnectedDevices)
        {
            if (device.Identity.Series == series && !device.IsInUse())
            {
                toRemove.Add(device);
                device.Shutdown();
            }
        }

        foreach (DeviceHandle2 device in toRemove)
        {
            cachedDisconnectedDevices.Remove(device);
        }

        // Raises devices-changed only if either collection actually shrank.
        if (deviceCount != deviceCollection.Count || cachedCount != cachedDisconnectedDevices.Count)
        {
            OnDevicesChanged();
        }
    }

    /// <summary>
    /// A series already being enumerated is ignored, so a repeated call returns without effect.
    /// </summary>
    internal void RequestSeries(DeviceSeries series)
    {
        if (seriesBeingEnumerated.Contains(series))
        {
            return;
        }

        seriesBeingEnumerated.Add(series);
        // Only the first concurrent request clears acquisition and reports that enumeration
        // started.
        if (seriesBeingEnumerated.Count == 1)
        {
            acquisitionEnabled.Flag = false;
            OnEnumeratingChanged(true);
        }

        List<DeviceHandle2> disconnectedDevices = new List<DeviceHandle2>();
        EnumerateSeries(series, disconnectedDevices);

        if (seriesBeingEnumerated.Count == 1)
        {
            OnEnumeratingChanged(false);
        }

        // Skipped if EnableAcquisition ran during enumeration.
        if (disconnectedDevices.Count >= 1 && !acquisitionEnabled.Flag)
        {
            CacheDisconnectedDevices(disconnectedDevices);
        }

        // Only the last remaining request settles the outcome: with acquisition still off and
        // devices present it updates the selection, otherwise it releases unmarked devices and
        // reports completion.
        if (seriesBeingEnumerated.Count <= 1)
        {
            if (!acquisitionEnabled.Flag && deviceCollection.Count != 0)
            {
                UpdateSelection();
                OnEnumeratingChanged(false);
            }
            else
            {
                ReleaseUnusedDevices();
                OnEnumerationCompleted();
            }
        }

        // Removed last, so the counts checked above still include this series.
        seriesBeingEnumerated.Remove(series);
    }

    /// <summary>
    /// Replaces the cache's contents; the callback gets the lazy CachedDeviceIdentities view, not a
    /// copy.
    /// </summary>
    private void CacheDisconnectedDevices(List<DeviceHandle2> devices)
    {
        cachedDisconnectedDevices.Clear();
        if (devices.Count != 0)
        {
            cachedDisconnectedDevices.AddRange(devices);
            if (cachedDevicesFound != null && devices.Count != 0)
            {
                cachedDevicesFound.Invoke(CachedDeviceIdentities);
            }
        }
    }

    private void OnEnumeratingChanged(bool enumerating)
    {
        if (enumeratingChanged != null)
        {
            enumeratingChanged.Invoke(enumerating);
        }
    }

    private void OnDevicesChanged()
    {
        if (devicesChanged != null)
        {
            devicesChanged.Invoke();
        }
    }

    private void OnEnumerationCompleted()
    {
        if (enumerationCompleted != null)
        {
            enumerationCompleted.Invoke();
        }
    }

    /// <summary>
    /// Fires at once, then every 5000 ms; throws NullReferenceException if InstalledSeries was
    /// never set.
    /// </summary>
    private void StartPolling()
    {
        if (allDeviceSeriesInstalled.Contains(DeviceSeries.Adc2xx))
        {
            pollTimer.Change(0, 5000);
        }
    }

    /// <summary>
    /// After disabling the timer, it sleeps in 55 ms steps until timerLock is free, meaning no tick
    /// is still running, then releases it at once.
    /// </summary>
    private void StopPolling()
    {
        pollTimer.Change(Timeout.Infinite, Timeout.Infinite);
        while (!Monitor.TryEnter(timerLock))
        {
            Thread.Sleep(55);
        }

        Monitor.Exit(timerLock);
    }

    private void OnPollTimer(object state)
    {
        // Skips this tick if a previous tick or StopPolling holds the lock.
        if (!Monitor.TryEnter(timerLock))
        {
            return;
        }

        try
        {
            DeviceCollection found = EnumerateSeries(DeviceSeries.Adc2xx, null);
            // The selection is updated only when the scan returns at least one device.
            if (found != null && found.Count != 0)
            {
                UpdateSelection();
                OnEnumeratingChanged(false);
            }
        }
        finally
        {
            Monitor.Exit(timerLock);
        }
    }

    private void UpdateSelection()
    {
        // With exactly one device, this drops unused devices whose series equals the enum's
        // default (zero) value, then raises completion before devices-changed.
        if (HasSingleDevice)
        {
            RemoveSeriesDevices(default(DeviceSeries));
        }

        OnEnumerationCompleted();
        OnDevicesChanged();
    }

    /// <summary>
    /// Setting this while RequestSeries runs makes it skip caching and take the
    /// release-and-complete path.
    /// </summary>
    public void EnableAcquisition()
    {
        acquisitionEnabled.Flag = true;
    }
}
