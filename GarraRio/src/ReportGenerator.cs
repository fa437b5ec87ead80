using System.IO;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;

/// <summary>
/// Manages the creation of crash log file for later retrieval and submission to technical support
/// </summary>
internal partial class ReportGenerator : ExceptionReportWriter
{
  private readonly string _defaultPath;
  protected string reportPath;
  /// <summary>
  /// Default constructor
  /// </summary>
  /// <param name="defaultPath">
  /// The default path 
  /// </param>
  public ReportGenerator(string defaultPath)
  {
    _defaultPath = defaultPath;
  }

  /// <summary>
  /// 	Interface definition for configuring the report generator as well as
  /// any associated UI
  /// </summary>
  public virtual void ConfigureReport()
  {
    // The default name is unique within the default folder; an interactive subclass may replace it
    // with the user's choice.
    reportPath = UniqueReportPath.GenerateUniqueFileName(_defaultPath, @"Report", @"zip");
  }

  /// <summary>
  /// Indicates whether an associated UI should close upon action
  /// </summary>
  public bool CloseDialog
  {
    get
    {
      // The non-interactive generator always lets the dialog close.
      return true;
    }
  }

  /// <summary>
  /// Generates the crash report content
  /// </summary>
  /// <param name="traceLogFile">Path of the trace log</param>
  public void Generate(string traceLogFile)
  {
    // Every failure is swallowed so report writing can never raise a second error while an error
    // is being handled.
    try
    {
      WriteReport(traceLogFile);
    }
    catch
    {
    }
  }

  /// <summary>
  /// Generates the crash report content
  /// </summary>
  /// <param name="traceLogFile">Path of the trace log</param>
  protected void WriteReport(string traceLogFile)
  {
    // The file stream is not in its own using block; it is closed only through the zip stream's
    // Close, so it stays open if an exception occurs earlier.
    FileStream reportStream = File.Open(reportPath, FileMode.Create, FileAccess.Write);

    // Crash report content
    using (MemoryStream content = new MemoryStream())
    {
      using (TextWriter writer = new StreamWriter(content))
      {
        using (ZipOutputStream outStream = new ZipOutputStream(reportStream))
        {
          // Missing files are skipped silently, so the archive holds only whichever of these
          // exist.
          PutFile(traceLogFile, outStream);
          PutFile(SettingsStore.LastFileName, outStream);
          PutFile(Path.Combine(AppPaths.MyDocumentsLogFolder, @"UserLibrary.psprobe"), outStream);
          PutFile(SettingsPaths.PrimarySettingsPath, outStream);
          PutFile(SettingsPaths.FallbackSettingsPath, outStream);
          CreateSupportTextFile(writer);
          // Flushed before reading the memory buffer, otherwise text held in the writer would be
          // missing from readme.txt.
          writer.Flush();

          ZipEntry entry = new ZipEntry(@"readme.txt");
          outStream.PutNextEntry(entry);
          // GetBuffer can be longer than the written data, so only Length bytes are copied.
          outStream.Write(content.GetBuffer(), 0, (int)content.Length);

          outStream.Finish();
          outStream.Close();
        }
      }
    }
  }

  /// <summary>
  /// Adds a zip entry for a file, if the file exists
  /// </summary>
  /// <param name="file">File to add</param>
  /// <param name="outStream">Zip file stream</param>
  private static void PutFile(string file, ZipOutputStream outStream)
  {
    if (File.Exists(file))
    {
      // Entries use the bare file name, so two sources with the same name produce duplicate entry
      // names.
      ZipEntry entry = new ZipEntry(Path.GetFileName(file));
      outStream.PutNextEntry(entry);
      AddFileToZip(file, outStream);
    }
  }

  /// <summary>
  /// Support entry text
  /// </summary>
  /// <param name="writer">text encapsulation</param>
  private static void CreateSupportTextFile(TextWriter writer)
  {
    writer.WriteLine(@"Last user file was not a recognized type. The file may not be a GarraRio file and has not been copied.");
  }

  /// <summary>
  /// Write the stream as binary data
  /// </summary>
  /// <param name="file">An absolute path to a file</param>
  /// <param name="outStream">The zip output file</param>
  private static void AddFileToZip(string file, ZipOutputStream outStream)
  {
    using (FileStream reader = File.OpenRead(file))
    {
      // The whole file is held in memory, and Read may return fewer bytes than requested.
      byte[] buffer = new byte[reader.Length];
      reader.Read(buffer, 0, buffer.Length);
      outStream.Write(buffer, 0, buffer.Length);
    }
  }
}
