using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

/// <summary>
/// Singleton class for trace output.
/// </summary>
public sealed class Log2
{
	/// <summary>
	/// The trace level switch.
	/// </summary>
	private static TraceSwitch traceSwitch = null;

	/// <summary>
	/// The trace file name, or null if there is no instance created yet.
	/// </summary>
	private static string traceFileName = null;

	/// <summary>
	/// The trace listener.
	/// </summary>
	private static TraceListener traceListener = null;

	/// <summary>
	/// A store of trace messages that can be output once initialisation has finished.
	/// </summary>
	private static List<String> storeList = new List<string>();

	/// <summary>
	/// Private Constructor.
	/// </summary>
	private Log2()
	{
	}

	/// <summary>
	/// Property to retrieve the trace file name.
	/// </summary>
	public static string TraceFileName
	{
		get
		{
			return traceFileName;
		}
	}
	
	/// <summary>
	/// Property to retrieve the trace listener.
	/// </summary>
	public static TraceListener Listener
	{
		get
		{
			return traceListener;
		}
	}

	/// <summary>
	/// Open the trace file and set the name and level.
	/// </summary>
	/// <param name="fileStream">The FileStream instance</param>
	public static void Open(FileStream fileStream)
	{
		// Call once. Each call adds another listener to Trace.Listeners, so after a second Open
		// every later event goes to both listeners.
		traceFileName = fileStream.Name;
		traceListener = new XmlTraceListener(fileStream, new UTF8Encoding());
		Trace.Listeners.Add(Listener);
		// Trace flushes every listener after each write, so events reach the file even if Close is
		// never called.
		Trace.AutoFlush = true;
		// The level is read from the switches section of the application config under this name.
		// With no entry it is Off, and WriteEntry then drops everything.
		traceSwitch = new TraceSwitch("GarraRio", "GarraRio Application");

		// This is written after the switch exists, so it only appears when the configured level is
		// Info or Verbose.
		WriteEntry(TraceLevel.Info, string.Format("Trace opened {0}.", DateTime.Now.ToShortDateString()));
		if (storeList.Count > 0)
		{
			WriteEntry(TraceLevel.Info, "Traced before initialisation had finished:");
			foreach (string message in storeList)
			{
				// These are replayed raw, bypassing the switch level. The tab prefix keeps the
				// level text off position 0, so the listener writes them without a level
				// attribute.
				Trace.WriteLine("\t" + message);
			}
			storeList.Clear();
		}
	}

	/// <summary>
	/// Write A Trace Message.
	/// </summary>
	/// <param name="level">The trace level.</param>
	/// <param name="message">The message to be traced.</param>
	/// <param name="category">The category name.</param>
	 [DebuggerStepThrough]
	public static void WriteEntry(TraceLevel level, bool writeLine, string message, string category)
	{
		// A null switch means Open has not run yet, so messages are buffered instead of filtered.
		if (traceSwitch != null)
		{
			if (level <= traceSwitch.Level)
			{
				if (writeLine)
				{
					// Category must not be null. An empty string selects the call without a
					// category.
					if (category.Length > 0)
					{
						Trace.WriteLine(level + ": " + message, category);
					}
					else
					{
						Trace.WriteLine(level + ": " + message);
					}
				}
			}
		}
		else
		{
			// Buffered regardless of level and writeLine. The category is not kept.
			storeList.Add(level + ": " + message);
		}
	}

	/// <summary>
	/// Write A Category Trace Message.
	/// </summary>
	/// <param name="level">The trace level.</param>
	/// <param name="message">The message to be traced.</param>
	 [DebuggerStepThrough]
	public static void WriteEntry(TraceLevel level, bool writeLine, string message)
	{
		WriteEntry(level, writeLine, message, "");
	}

	 [DebuggerStepThrough]
	public static void WriteEntry(TraceLevel level, string message, string category)
	{
		WriteEntry(level, true, message, category);
	}

	/// <summary>
	/// Calls are compiled out unless TRACER_DEBUG is defined where the caller is built.
	/// </summary>
	[Conditional("TRACER_DEBUG")]
	public static void WriteDebug(string category, string message)
	{
           WriteEntry(TraceLevel.Verbose, category, message);
       }

	 [DebuggerStepThrough]
	public static void WriteEntry(TraceLevel level, string message)
	{
		WriteEntry(level, true, message, "");
	}

	 [DebuggerStepThrough]
	public static void WriteException(TraceLevel level, string message, Exception x)
	{
		WriteEntry(level, true, string.Format("{0}:{1}", message, x), "Exception");
		if (x.InnerException != null)
		{
			// Each inner exception becomes its own event at Info level, whatever the outer level
			// was.
			WriteException(TraceLevel.Info, "Inner Exception", x.InnerException);
		}
	}
}
