/// <summary>
/// Writes the crash report; the interactive writer asks where first.
/// </summary>
internal interface ExceptionReportWriter
{
  void ConfigureReport();

  bool CloseDialog { get; }

  void Generate(string traceLogFile);
}
