using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace System.Runtime.CompilerServices
{
    /// <summary> Marks a method the runtime runs when the assembly loads (net48 has no such attribute; Mono runs it). </summary>
    internal sealed class ModuleInitializerAttribute : Attribute { }
}

/// <summary>
/// The unit searches the tests make keep their 2 s polls running. At the end of the run the
/// AppDomain unload aborts Mono's timer thread, and an abort that lands while it sorts those
/// timers comes out as an unhandled InvalidOperationException that crashes or hangs the runner
/// after "Finished" (about 1 run in 40). The timers are stopped as the unload begins, and the
/// thread, with none left, waits idle for its abort.
/// </summary>
internal static class TimersStoppedAtUnload
{
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Register()
    {
        AppDomain.CurrentDomain.DomainUnload += delegate
        {
            Type scheduler = typeof(Timer).GetNestedType("Scheduler", BindingFlags.NonPublic);
            object instance = scheduler?.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic)?.GetValue(null);
            List<Timer> timers = instance == null ? null : scheduler.GetField("list", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(instance) as List<Timer>;
            if (timers == null)
            {
                return;
            }
            Timer[] all;
            lock (instance)
            {
                all = timers.ToArray();
            }
            // Stopped, not disposed: a capture still finishing may set its timer going again.
            foreach (Timer timer in all)
            {
                try
                {
                    timer.Change(Timeout.Infinite, Timeout.Infinite);
                }
                catch (ObjectDisposedException)
                {
                }
            }
            // The thread drops stopped timers on its next pass (after one more sort): it is woken
            // for it, and the unload goes on once the list is empty.
            scheduler.GetMethod("WakeupScheduler", BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(instance, null);
            for (int i = 0; i < 200 && timers.Count > 0; i++)
            {
                Thread.Sleep(10);
            }
        };
    }
}
