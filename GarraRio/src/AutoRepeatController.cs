/*
 * Drives a timed progress display on target with three timers. When the start delay elapses,
 * progress is reset to zero of intervalTotal and Tick begins reporting. OnPress starts the repeat
 * delay unless repeat is suppressed; when that delay elapses, repeating is switched on and the
 * repeat timer starts, and its ticks re-show progress while repeating holds. StopRepeat hides
 * progress and halts both repeat timers.
 */
using System.Timers;
using Timer = System.Timers.Timer;

partial class AutoRepeatController
{
    private readonly Timer startDelayTimer = new Timer();
    private readonly Timer repeatDelayTimer = new Timer();
    private readonly Timer repeatTimer = new Timer();
    private bool started = false;
    private bool repeating = false;
    private uint tickCount = 0u;
    private uint intervalTotal = 0u;
    private readonly DataPool pool;
    private readonly IProgressDisplay target;

    private void OnRepeatElapsed(object sender, ElapsedEventArgs e)
    {
        if (repeating)
        {
            target.ShowProgress(true);
        }
    }
    private void OnStartDelayElapsed(object sender, ElapsedEventArgs e)
    {
        startDelayTimer.Stop();
        target.SetProgress(0u, intervalTotal);
        started = true;
    }
    private void OnRepeatDelayElapsed(object sender, ElapsedEventArgs e)
    {
        repeatDelayTimer.Stop();
        target.ShowProgress(true);
        repeating = true;
        repeatTimer.Start();
    }

    public void Tick()
    {
        // Ticks are counted even before the start delay elapses, so the first report includes
        // them: after three early ticks, the fourth call reports 4 of intervalTotal.
        tickCount++;
        if (started)
        {
            target.SetProgress(tickCount, intervalTotal);
        }
    }
    private void OnPress(bool suppressRepeat, ref bool handled)
    {
        repeating = false;
        repeatTimer.Stop();
        if (!suppressRepeat)
        {
            repeatDelayTimer.Start();
        }
    }
    private void StopRepeat()
    {
        target.ShowProgress(false);
        repeating = false;
        repeatTimer.Stop();
        repeatDelayTimer.Stop();
    }
    public void AddInterval(uint interval)
    {
        intervalTotal += interval;
    }
    public void Start()
    {
        // The Enabled check keeps a second Start call from restarting a delay that is already
        // running.
        if (!startDelayTimer.Enabled)
        {
            startDelayTimer.Start();
        }
    }
    /// <summary>
    /// Sends a zero progress update only if progress was already shown. started then takes the
    /// value of target.IsProgressShown(), not plain false.
    /// </summary>
    public void Reset()
    {
        // Stopping here keeps a pending start delay from setting started back to true after the
        // reset.
        startDelayTimer.Stop();
        intervalTotal = 0u;
        tickCount = 0u;
        if (started)
        {
            target.SetProgress(tickCount, intervalTotal);
        }
        started = target.IsProgressShown();
    }
}
