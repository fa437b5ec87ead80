using System;

/// <summary>
/// Selects the remembered unit again as soon as a search finds it.
/// </summary>
public class AutoConnectService : IDisposable
{
    private readonly SeriesManager manager;
    private DeviceIdentity remembered;

    public AutoConnectService(SeriesManager manager)
    {
        this.manager = manager;
        manager.DevicesChanged += OnDevicesChanged;
    }

    public void Remember(DeviceIdentity identity)
    {
        remembered = identity;
    }

    private void OnDevicesChanged()
    {
        if (remembered != null)
        {
            manager.Apply(remembered);
        }
    }

    public void Dispose()
    {
        manager.DevicesChanged -= OnDevicesChanged;
    }
}
