/*
 * Drives device pinging for an acquisition. Once Activate marks the monitor active and forces the
 * dispatcher, it starts the device ping timer while the local timer has not elapsed. When the
 * timer elapses, OnTimerElapsed stops it and runs StartPing once, under syncRoot.
 */
using System;
using System.Threading;

internal partial class DevicePingMonitor : IDisposable {
    private readonly DeviceSession session;
    private readonly object syncRoot;
    private readonly object timerLock;
    private volatile bool isActive;
    private readonly AcquisitionContext context;
    private readonly CaptureWindow2 captureWindow;
    private readonly DataDispatcher dispatcher;
    private CaptureWindow2 previousWindow;
    private bool notifyOnPing;
    private readonly DataPool dataPool;
    private bool activated;
    private readonly DataSource dataSource;
    private bool stopping;
    private volatile bool deactivating;
    private bool disposed;
    private readonly System.Timers.Timer timer;
    private bool timerElapsed;

    /// <summary>
    /// The timer is stopped under its own lock first. The timerElapsed check then makes sure
    /// StartPing runs only once, even if several elapsed events arrive.
    /// </summary>
    private void OnTimerElapsed(object sender, EventArgs e) {
        lock (timerLock) {
            timer.Stop();
        }
        lock (syncRoot) {
            if (!timerElapsed) {
                timerElapsed = true;
                this.StartPing();
            }
        }
    }

    public bool IsActive() {
        return isActive;
    }

    /// <summary>
    /// The device ping timer is started only when the monitor is inactive and the local timer has
    /// not elapsed. pingHandler is called with 0 only after the timer has elapsed while the monitor
    /// is active with notifyOnPing set.
    /// </summary>
    private void StartPing() {
        lock (syncRoot) {
            if (!isActive && !timerElapsed) {
                captureWindow.a().Device.StartPingTimer(true, true);
            }
            if (!timerElapsed || pingHandler != new PingHandler(this.OnPing) || !isActive || !notifyOnPing) {
                return;
            }
            pingHandler(0);
        }
    }

    private void Activate() {
        lock (syncRoot) {
            isActive = true;
            // Forcing the dispatcher makes every later AcquisitionState report IsRunning as true.
            dispatcher.Forced = true;
            activated = true;
            this.StartPing();
            deactivating = false;
        }
    }
}
