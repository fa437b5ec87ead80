using System;
using System.Diagnostics;

/// <summary>
/// The program's trace log, written through Log2 to the trace file.
/// </summary>
internal sealed class Log
{
	private static readonly Log instance = new Log();

	private Log()
	{
	}

	public static Log GetInstance()
	{
		return instance;
	}

	public static void Write(TraceLevel level, string message)
	{
		Log2.WriteEntry(level, message);
	}

	public static void Write(TraceLevel level, string message, string category)
	{
		Log2.WriteEntry(level, true, message, category);
	}

	public static void Write(TraceLevel level, string message, Exception exception)
	{
		Log2.WriteException(level, message, exception);
	}

	/// <summary>
	/// Closes the trace file, so that it can be put into a report.
	/// </summary>
	public void Close()
	{
		TraceListener listener = Log2.Listener;
		if (listener != null)
		{
			Trace.Listeners.Remove(listener);
			listener.Close();
		}
	}
}
