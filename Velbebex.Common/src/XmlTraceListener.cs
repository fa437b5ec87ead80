using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Timers;

/// <summary>
/// A TraceListener that records events as XML documents.
/// </summary>
public class XmlTraceListener : TraceListener
{
	/// <summary>
	/// The document writer.
	/// </summary>
	XmlTextWriter xmlWriter;
	// Timer that is used to flush the trace listener
	readonly Timer flushTimer = new Timer(15000.0);
	// A lock object used to prevent concurrent access to the writer:
	readonly object threadLock = new object();
	// A always valid seek position in the trace file:
	long seekPosition = -1;

	/// <summary>
	/// Only this constructor starts the flush timer. The file-name and TextWriter constructors
	/// never write a placeholder.
	/// </summary>
	public XmlTraceListener(Stream w, System.Text.Encoding encoding)
	{
		xmlWriter = new XmlTextWriter(w, encoding);
		StartWriting();
		StartFlushTimer();
	}

	private void StartFlushTimer()
	{
		lock (threadLock)
			seekPosition = -1;
	
		flushTimer.BeginInit();
		flushTimer.AutoReset = true;
		// Elapsed is raised on a thread-pool thread, so every writer access goes through
		// threadLock.
		flushTimer.Elapsed += new ElapsedEventHandler(OnFlushTimer);
		flushTimer.EndInit();
		flushTimer.Start();
	}

	/// <summary>
	/// Called before a new event is written. The flush timer writes a placeholder
	/// event to the XML so that a log of a process that died unexpectedly or got
	/// ended from the task manager still ends with a notice. The seekPosition
	/// variable points to the position in front of that placeholder; this method
	/// seeks back to it so that the next event overwrites the placeholder.
	/// </summary>
	private void RecreateValidXml()
	{
		// Stopping and restarting restarts the 15 s interval. A placeholder is therefore written
		// only after 15 s without events.
		flushTimer.Stop();
		lock (threadLock)
		{
			// Positive only while a placeholder is pending.
			if (seekPosition > 0)
			{
				if (null != xmlWriter)
				{
					// Flush first, because bytes still buffered in the writer would otherwise land
					// at the new position.
					xmlWriter.Flush();
					xmlWriter.BaseStream.Position = seekPosition;
					// A shorter event would leave the placeholder's tail behind it.
					xmlWriter.BaseStream.SetLength(seekPosition);
				}
				seekPosition = -1;
			}
		}
		flushTimer.Start();
	}

	/// <summary>
	/// Constructs the trace listener to record to a file.
	/// </summary>
	/// <param name="fileName">The name of the file.</param>
	public XmlTraceListener(string fileName, System.Text.Encoding encoding)
	{
		FileStream writeStream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read);
		xmlWriter = new XmlTextWriter(writeStream, encoding);
		StartWriting();
	}

	/// <summary>
	/// Constructs the trace listener to record to a file.
	/// </summary>
	/// <param name="writer">The file writer.</param>
	public XmlTraceListener(TextWriter writer)
	{
		xmlWriter = new XmlTextWriter(writer);
		StartWriting();
	}

	private void StartWriting()
	{
		lock (threadLock)
		{
			if (xmlWriter != null)
			{
				// The root element stays open until Close, so a file cut off earlier lacks its end
				// tag.
				xmlWriter.WriteStartDocument(true);
				xmlWriter.WriteStartElement("document");
				// IndentSize comes from TraceListener, where it defaults to 4.
				xmlWriter.Indentation = IndentSize;
				xmlWriter.Formatting = Formatting.Indented;
			}
		}
	}

	/// <summary>
	/// Closes this instance and finishes the XML log.
	/// </summary>
	public override void Close()
	{
		flushTimer.Stop();

		// The closing event overwrites any pending placeholder before the root element is ended.
		WriteLine("Trace Closing");
		lock (threadLock)
		{
			if (xmlWriter != null)
			{
				xmlWriter.WriteEndElement();
				xmlWriter.Close();
				xmlWriter = null;
			}
		}
	}

	/// <summary>
	/// Writes the indent to the log.
	/// </summary>
	protected override void WriteIndent()
	{
		lock (this.threadLock)
		{
			if (this.xmlWriter != null)
			{
				this.xmlWriter.WriteString(new string(' ', IndentSize));
			}
		}
	}

	/// <summary>
	/// Flushes the trace.
	/// </summary>
	public override void Flush()
	{
		lock (this.threadLock)
		{
			if (null != this.xmlWriter)
			{
				this.xmlWriter.Flush();
			}
		}
	}
	/// <summary>
	/// Creates a new element in the log that has the specified category and message.
	/// </summary>
	/// <param name="message">The message to write.</param>
	/// <param name="category">The category of the event.</param>
	public override void WriteLine(string message, string category)
	{
		RecreateValidXml();

		StringBuilder levelBuilder = new StringBuilder();

           lock (threadLock)
			if (null != xmlWriter)
			{
				xmlWriter.WriteStartElement("event");
				
				// Log2 prefixes messages with the level name and ": ". Only a prefix at position 0
				// counts.
				if (message.IndexOf("Error:") == 0)
					levelBuilder.Append("Error");
				else if (message.IndexOf("Warning:") == 0)
					levelBuilder.Append("Warning");
				else if (message.IndexOf("Info:") == 0)
					levelBuilder.Append("Info");
				else if (message.IndexOf("Verbose:") == 0)
					levelBuilder.Append("Verbose");

				// Local time, day before month, with milliseconds.
				xmlWriter.WriteAttributeString("time", DateTime.Now.ToString("dd/MM/yy HH:mm:ss.fff"));
				if (category.Length > 0)
				{
					xmlWriter.WriteAttributeString("category", category);
				}

                   // Without a recognised prefix the whole message is written and no level
                   // attribute is added.
                   if (levelBuilder.ToString().Length == 0)
                   {
                       xmlWriter.WriteString(message);
                   }
                   else
                   {
                       xmlWriter.WriteAttributeString("level", levelBuilder.ToString());
                       // Skips the level name and ": ". For "Warning: low memory", startChar is 7
                       // + 2 = 9 and the text written is "low memory".
                       int startChar = levelBuilder.ToString().Length + 2;
                       xmlWriter.WriteString(message.Substring(startChar, message.Length  - startChar));
                   }
				xmlWriter.WriteEndElement();
			}
	}

	/// <summary>
	/// Writes an object to the log with a category.
	/// </summary>
	/// <param name="o">An <see cref="T:System.Object"></see> to write to the log. The ToString method of the object is called.</param>
	/// <param name="category">A string category for the message.</param>
	public override void WriteLine(object o, string category)
	{
		WriteLine(o.ToString(), category);
	}
	/// <summary>
	/// Writes a message to the log.
	/// </summary>
	/// <param name="message">The message.</param>
	public override void WriteLine(string message)
	{
		WriteLine(message, "");
	}
	/// <summary>
	/// Writes an object to the log.
	/// </summary>
	/// <param name="o">An <see cref="T:System.Object"></see> to write to the log. The ToString method of the object is called.</param>
	public override void WriteLine(object o)
	{
		WriteLine(o.ToString(), "");
	}
	/// <summary>
	/// Writes a string to the log.
	/// </summary>
	/// <param name="message">The message.</param>
	public override void Write(string message)
	{
		// DO NOT IMPLEMENT THIS METHOD.
		// It prevents the trace from being broken into fragments.
		// Fragmenting it would break our 'timestamp' concept
	}
	/// <summary>
	/// Writes an object to the log.
	/// </summary>
	/// <param name="o">An <see cref="T:System.Object"></see> to write to the log. The ToString method of the object is called.</param>
	public override void Write(object o)
	{
		Write(o.ToString());
	}
	/// <summary>
	/// Writes a string to the log.
	/// </summary>
	/// <param name="message">The message.</param>
	/// <param name="category">A string category for the message.</param>
	public override void Write(string message, string category)
	{
		// The category overloads also end in the empty Write(string).
		Write(message);
	}
	/// <summary>
	/// Writes an object to the log.
	/// </summary>
	/// <param name="o">An <see cref="T:System.Object"></see> to write to the log. The ToString method of the object is called.</param>
	/// <param name="category">A string category for the message.</param>
	public override void Write(object o, string category)
	{
		Write(o.ToString());
	}

	/// <summary>
	/// Writes the placeholder at seekPos. That is the position before an earlier placeholder, or
	/// else the current end, so repeated ticks overwrite one placeholder instead of stacking them.
	/// </summary>
	private void OnFlushTimer(object state, ElapsedEventArgs elapsedEvent)
	{        
		long seekPos = seekPosition;

		lock(threadLock)
		{
			if (null != xmlWriter)
			{
				xmlWriter.Flush();
				seekPos = (seekPosition > 0) ? seekPosition : xmlWriter.BaseStream.Position;
			}
		}
		// WriteLine seeks back to the previous placeholder and resets seekPosition. It is restored
		// below so that the next real event overwrites this one.
		WriteLine("The application was unexpectedly closed.");
		lock(threadLock)
		{
			if (null != xmlWriter)
			{
				xmlWriter.Flush();
				seekPosition = seekPos;
			}
		}
	}
}
