using System;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// Watches for units being plugged in or out (by polling the drivers every 2 s) and reports a
/// change of their number.
/// </summary>
public class UsbDeviceMonitor : IDisposable
{
    private readonly MethodInvoker changed;
    private readonly System.Threading.Timer timer;
    private int lastCount = -1;

    public UsbDeviceMonitor(MethodInvoker changed)
    {
        this.changed = changed;
        timer = new System.Threading.Timer(OnTimer, null, 2000, 2000);
    }

    private void OnTimer(object state)
    {
        int count = UnitFinder.CountUnits();
        if (lastCount >= 0 && count != lastCount)
        {
            changed();
        }
        lastCount = count;
    }

    public void Dispose()
    {
        timer.Dispose();
    }
}
