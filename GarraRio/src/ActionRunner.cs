/*
 * Replays recorded script actions on a thread-pool thread, spacing them by their recorded time
 * offsets and sending each to the automation interface. Callers start a run with Play and may stop
 * it early with Complete. The shared counter i tracks the index of the running action, and the
 * shared event eventWaiter is used both for the timed waits and as the stop signal.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Threading;
using System.Windows.Forms;
using Velbebex.GarraRio.Properties;
using Timer = System.Threading.Timer;

/// <summary>
/// Supports automatic replay of a <see cref="ICollection{ScriptAction}"/>.
/// </summary>
internal class ActionRunner {
    #region Events

    /// <summary>
    /// Raised with the index of the running action, or -1 once the run has ended.
    /// </summary>
    public event ValueChangedHandler<int> ReplayingActionChange;

    public event ValueChangedHandler<string> Error;

    public event ValueChangedHandler<string> Info;

    #endregion

    #region Members
    /// <summary>
    /// Signalled by Complete. Play's worker waits on it between actions, so setting it both ends a
    /// pending wait and stops the loop.
    /// </summary>
    private readonly ManualResetEvent eventWaiter = new ManualResetEvent(false);
    private bool pausingWhenReplaying = true;
    /// <summary>
    /// Index of the running action. It is -1 when idle and is incremented before each action, so
    /// the first action reports 0.
    /// </summary>
    private int i = -1;
    #endregion

    /// <summary>
    /// Returns true while an action is running.
    /// </summary>
    public bool IsRunning { get { return i>=0; } }

    /// <summary>
    /// Enables waiting between actions according to their recorded times.
    /// </summary>
    public bool IsEnabled { get { return pausingWhenReplaying; } set { pausingWhenReplaying = value; } }

    /// <summary>
    /// Stops a run and reports -1 to listeners. It does nothing when idle, and it is also called by
    /// the worker itself after the last action.
    /// </summary>
    public void Complete() {
        if (this.IsRunning) {
            this.eventWaiter.Set();
            Interlocked.Exchange(ref i, -1);
            if (this.ReplayingActionChange != null)
                this.ReplayingActionChange(i);
        }
    }

    /// <summary>
    /// The event is cleared here so that a stop signal left over from an earlier run does not end
    /// this run at once.
    /// </summary>
    internal void Play(ICollection<ScriptAction> actions, GarraRio.IAutomation automation) {
        eventWaiter.Reset();
        ThreadPool.QueueUserWorkItem(delegate {
            float lasttime = 0;
            System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
            foreach (ScriptAction action in actions) {
                stopWatch.Stop();
                // The wait is the recorded gap minus the time the previous action took. For
                // example, actions recorded at 1.0 s and 2.5 s, with the first taking 300 ms, give
                // 1500 - 300 = 1200 ms. A negative or disabled wait becomes 0.
                int period = (int) (1000*(action.Time.TotalSeconds - lasttime) - stopWatch.ElapsedMilliseconds);
                if (eventWaiter.WaitOne(pausingWhenReplaying && period>0 ? period : 0, false)) {
                    break;
                }
                stopWatch.Reset();
                stopWatch.Start();

                lasttime = (float) action.Time.TotalSeconds;
                Interlocked.Increment(ref i);
                if (ReplayingActionChange != null)
                    ReplayingActionChange(i);

                try {
                    bool doRunOk = false;
                    // Text with "=" is a set command, with name and value trimmed. Something like
                    // "x=" splits into one item, so doRunOk stays false and an error is reported.
                    if (action.Action.Contains("=")) {
                        string[] items = action.Action.Split("=".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        if (items.Length > 1)
                            doRunOk = automation.Do(items[0].Trim(), items[1].Trim());
                    } else if (action.Action.Trim().EndsWith("?")) {
                        string result;
                        doRunOk = automation.Do(action.Action.Replace("?", "").Trim(), out result);
                        if (doRunOk && !string.IsNullOrEmpty(result) && Info != null)
                            Info(result);
                    }
                    else
                        doRunOk = automation.Do(action.Action.Trim());

                    if ( !doRunOk && Error != null)
                        Error(string.Format(Resources.NotRecognised, action.Action));
                }
                catch (RemotingException) {
                    if (Error != null)
                        Error(string.Format(Resources.AppClosed, AppInfo2.GetApplicationBrandName()));
                    break;
                }
            }
            this.Complete();
        });
    }
}
