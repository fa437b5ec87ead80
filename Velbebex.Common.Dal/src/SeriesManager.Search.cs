using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Velbebex.Common.Dal;

public partial class SeriesManager
{
    private MethodInvoker devicesChanged;
    private MethodInvoker enumerationCompleted;
    private List<DeviceSeries> enabledSeries = new List<DeviceSeries>();

    public SeriesManager()
    {
        deviceCollection = new DeviceCollection();
        acquisitionEnabled = new ObservableFlag();
        seriesBeingEnumerated = new List<DeviceSeries>();
        allDeviceSeriesInstalled = new List<DeviceSeries>(DeviceRegistry.GetFactory().EnabledSeries);
        cachedDisconnectedDevices = new List<DeviceHandle2>();
        concurrentOperationsLock = new object();
        timerLock = new object();
        pollTimer = new System.Threading.Timer(OnPollTimer, null, Timeout.Infinite, Timeout.Infinite);
        usbMonitor = new UsbDeviceMonitor(OnUsbDevicesChanged);
        autoConnectService = new AutoConnectService(this);
    }

    public event MethodInvoker DevicesChanged
    {
        add { devicesChanged += value; }
        remove { devicesChanged -= value; }
    }

    public event MethodInvoker EnumerationCompleted
    {
        add { enumerationCompleted += value; }
        remove { enumerationCompleted -= value; }
    }

    public event Action<bool> EnumeratingChanged
    {
        add { enumeratingChanged += value; }
        remove { enumeratingChanged -= value; }
    }

    public event Action<IEnumerable<DeviceIdentity>> CachedDevicesFound
    {
        add { cachedDevicesFound += value; }
        remove { cachedDevicesFound -= value; }
    }

    public void SetEnabledSeries(List<DeviceSeries> series)
    {
        enabledSeries = new List<DeviceSeries>(series);
    }

    /// <summary>
    /// Searches the series in order; the unit matching directory best (else the first found)
    /// becomes the current one.
    /// </summary>
    public void BeginSearch(DeviceIdentity directory, DeviceSeries series, List<DeviceSeries> seriesList)
    {
        lock (concurrentOperationsLock)
        {
            foreach (DeviceSeries item in seriesList)
            {
                RequestSeries(item);
            }
            if (directory != null)
            {
                SelectBestMatch(directory, IdentityMatch.Series);
            }
            if (currentSeries == null)
            {
                foreach (DeviceHandle2 device in deviceCollection)
                {
                    currentSeries = device;
                    break;
                }
            }
            StartPolling();
        }
    }

    /// <summary>
    /// Ends the search; the current unit is kept open for the caller that takes it.
    /// </summary>
    public void StopSearch()
    {
        StopPolling();
        if (currentSeries != null)
        {
            deviceCollection.Mark(currentSeries);
        }
    }

    /// <summary>
    /// Finds the units of a series, opens the new ones and adds them to the devices. Units of the
    /// series that were known but are gone go to disconnected (when given).
    /// </summary>
    private DeviceCollection EnumerateSeries(DeviceSeries series, List<DeviceHandle2> disconnected)
    {
        DeviceCollection found = new DeviceCollection();
        foreach (DeviceHandle2 handle in UnitFinder.Find(series))
        {
            DeviceHandle2 known = deviceCollection.Find(handle.Identity);
            if (known == null)
            {
                handle.Open();
                deviceCollection.Add(handle);
                known = handle;
            }
            found.Add(known);
        }
        if (disconnected != null)
        {
            foreach (DeviceHandle2 device in deviceCollection)
            {
                if (device.Identity.Series == series && found.Find(device.Identity) == null)
                {
                    disconnected.Add(device);
                }
            }
            deviceCollection.RemoveRange(disconnected.ToArray());
        }
        OnDevicesChanged();
        return found;
    }

    /// <summary>
    /// The unit that matches identity best, if it matches at least as far as minimum.
    /// </summary>
    private void SelectBestMatch(DeviceIdentity identity, IdentityMatch minimum)
    {
        DeviceHandle2 best = null;
        IdentityMatch bestMatch = IdentityMatch.None;
        foreach (DeviceHandle2 device in deviceCollection)
        {
            IdentityMatch match = identity.SerialNumber == null && identity.Series == device.Identity.Series ? IdentityMatch.Series : GetMatch(device, identity);
            if (match > bestMatch)
            {
                best = device;
                bestMatch = match;
            }
        }
        if (best != null && bestMatch >= minimum)
        {
            currentSeries = best;
        }
    }

    private void Shutdown()
    {
        StopPolling();
        pollTimer.Dispose();
    }

    private void OnUsbDevicesChanged()
    {
        foreach (DeviceSeries series in enabledSeries)
        {
            if (series != DeviceSeries.Demo)
            {
                RequestSeries(series);
            }
        }
    }
}

/// <summary>
/// The units a search found. Marked units have been taken by a caller and stay open when the rest
/// are released.
/// </summary>
public class DeviceCollection : IEnumerable<DeviceHandle2>
{
    private readonly List<DeviceHandle2> devices = new List<DeviceHandle2>();
    private readonly List<DeviceHandle2> marked = new List<DeviceHandle2>();

    public int Count
    {
        get { return devices.Count; }
    }

    public void Add(DeviceHandle2 device)
    {
        devices.Add(device);
    }

    public DeviceHandle2 Find(DeviceIdentity identity)
    {
        foreach (DeviceHandle2 device in devices)
        {
            if (!DeviceIdentity.IsDifferentDevice(device.Identity, identity))
            {
                return device;
            }
        }
        return null;
    }

    public void Mark(DeviceHandle2 device)
    {
        if (!marked.Contains(device))
        {
            marked.Add(device);
        }
    }

    public void RemoveRange(DeviceHandle2[] remove)
    {
        foreach (DeviceHandle2 device in remove)
        {
            devices.Remove(device);
            marked.Remove(device);
        }
    }

    /// <summary>
    /// Closes the units nobody took and forgets all of them.
    /// </summary>
    public void ReleaseAll()
    {
        DisposeUnmarked();
        devices.Clear();
        marked.Clear();
    }

    /// <summary>
    /// Closes and removes the units nobody took.
    /// </summary>
    public void DisposeUnmarked()
    {
        foreach (DeviceHandle2 device in devices.ToArray())
        {
            if (!marked.Contains(device))
            {
                device.Release();
                devices.Remove(device);
            }
        }
    }

    public IEnumerator<DeviceHandle2> GetEnumerator()
    {
        return ((IEnumerable<DeviceHandle2>)devices.ToArray()).GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
