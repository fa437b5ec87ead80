using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// Catches the exceptions that nothing else handles, logs them and has the report writer ask where
/// the crash report goes. The report itself is written at shutdown.
/// </summary>
internal class CrashMonitor
{
  private readonly ExceptionReportWriter reportWriter;
  private int caught;

  public CrashMonitor(ExceptionReportWriter reportWriter)
  {
    this.reportWriter = reportWriter;
    Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
    Application.ThreadException += OnThreadException;
    AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
  }

  public bool ExceptionCaught()
  {
    return caught > 0;
  }

  /// <summary>
  /// An exception on the GUI thread ends the program, whose shutdown writes the report.
  /// </summary>
  private void OnThreadException(object sender, ThreadExceptionEventArgs e)
  {
    if (Catch(e.Exception))
    {
      Application.Exit();
    }
  }

  /// <summary>
  /// The process ends after this event without running the shutdown, so the report is written here.
  /// </summary>
  private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
  {
    if (Catch(e.ExceptionObject as Exception))
    {
      Log.GetInstance().Close();
      reportWriter.Generate(Log2.TraceFileName);
    }
  }

  /// <summary>
  /// Only the first exception is reported.
  /// </summary>
  internal bool Catch(Exception exception)
  {
    if (Interlocked.Increment(ref caught) > 1)
    {
      return false;
    }
    Log.Write(TraceLevel.Error, "Unhandled exception", exception);
    if (Application.MessageLoop)
    {
      using (ExceptionReportForm form = new ExceptionReportForm())
      {
        form.SetConfigurator(reportWriter);
        form.ShowDialog();
      }
    }
    else
    {
      reportWriter.ConfigureReport();
    }
    return true;
  }
}
