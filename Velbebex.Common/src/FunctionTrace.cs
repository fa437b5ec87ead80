/*
 * Marks entry to a named function with a process-wide flag: the constructor sets the flag and
 * records the name, and Dispose clears it. A using block around a function body therefore brackets
 * one traced call. A second FunctionTrace created on any thread before the first is disposed finds
 * the flag already set and logs a conflict naming both functions. The timer and the
 * current-function name are static, so all instances share them.
 */
using System;
using System.Diagnostics;
using System.Threading;

public class FunctionTrace : IDisposable
{
    private static string functionCurrentlyRunning;
    private static int preventReentrancyOfTrace;
    private string strnm;
    private int MgThreadId;
    private static ElapsedTimer timer;
    private double startTimer; // used at conditional code fragments only

    // Initialize the static
    static FunctionTrace ()
    {
        timer = new ElapsedTimer ();
        timer.Restart ();
    }

    [Conditional ( "FUNCTIONLOG" )]
    private void BeginLogging ()
    {
        strnm = Thread.CurrentThread.Name;
        MgThreadId = Thread.CurrentThread.ManagedThreadId;

        startTimer = timer.GetTimeInMilliseconds ();
        Log2.WriteEntry ( TraceLevel.Verbose, String.Format ( "in : {2} [{1} : {0}]  @ {3:N3}", strnm, MgThreadId, functionCurrentlyRunning, timer.GetTimeInMilliseconds () ), "Device" );
    }

    public void Dispose ()
    {
        Interlocked.Exchange ( ref preventReentrancyOfTrace, 0 );
    }

    [Conditional ( "FUNCTIONLOG" )]
    private void EndLogging ()
    {
        double stopTimer = timer.GetTimeInMilliseconds ();
        Log2.WriteEntry ( TraceLevel.Verbose, String.Format ( "out: {2} [{1} : {0}]  @ {3:N3} ({4:N3}ms in function)", strnm, MgThreadId, functionCurrentlyRunning, stopTimer, stopTimer - startTimer ), "Device" );
    }

    public FunctionTrace ( string name )
    {
        // Exchange sets the flag and returns its previous value in one atomic step, so two threads
        // cannot both read 0.
        int state = Interlocked.Exchange ( ref preventReentrancyOfTrace, 1 );
        if ( state == 1 )
        {
            Log2.WriteEntry ( TraceLevel.Verbose, String.Format ( "** Conflict {0} running when {1} called", functionCurrentlyRunning, name ), "Device" );
        }
        functionCurrentlyRunning = name;
    }
}
