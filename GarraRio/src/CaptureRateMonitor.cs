using Velbebex.Common.Dal;

/// <summary> The rate monitor's set-up: the device settings it reads and the listeners of its statistics </summary>
partial class CaptureRateMonitor
{
    public CaptureRateMonitor(IDeviceModel context)
    {
        Context = context;
    }

    /// <summary> The settings of the device that captures </summary>
    private IDeviceModel Context { get; }

    public void AddDebugInfoHandler(DebugInfoHandler<float, float, int> handler)
    {
        statsChanged += handler;
    }

    public void RemoveDebugInfoHandler(DebugInfoHandler<float, float, int> handler)
    {
        statsChanged -= handler;
    }
}
