using System.Diagnostics;

/// <summary>
/// Writes "Level: message" trace lines, the form that Log2 writes and the trace file reads; those
/// of category "Interaction" are what the automation listener reads.
/// </summary>
public static class TraceLogger
{
    public static void Log(TraceLevel level, string message, string category)
    {
        Trace.WriteLine(level + ": " + message, category);
    }

    public static void Write(TraceLevel level, string message)
    {
        Trace.WriteLine(level + ": " + message);
    }
}
