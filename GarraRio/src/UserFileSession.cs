using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Globalization;

/// <summary>
/// Provides generic file system utilities for data file management, application data file
/// generation/retrieval
/// </summary>
internal static class UserFileSession
{
  /// <summary>
  /// Defaults to the desktop folder and does not change in the code shown.
  /// </summary>
  private static string _filePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
  private static string _lastFilePath;
  private static bool _suppressLastFile;
  private static string _currentFilePath;
  private static Stream _dataStream;
  private static Stream _activeProbe;
  /// <summary>
  /// Each repetition adds a capture to group 1, splitting a name into alternating digit and
  /// non-digit runs, for example "a10b" into "a", "10", "b".
  /// </summary>
  private static Regex _natSortRegex = new Regex(@"^((?:\d+)|(?:[^\d]+))*$", RegexOptions.Compiled);

  /// <summary>
  /// Stream of the active probe, used by a save in place of opening the existing file
  /// </summary>
  public static Stream ActiveProbe
  {
    get { return _activeProbe; }
  }

  /// <summary>
  /// Retrieves the default path for data files
  /// </summary>
  public static string DefaultFilePath
  {
    get { return _filePath; }
  }

  /// <summary>
  /// Current active stream over a data file
  /// </summary>
  public static Stream CurrentStream
  {
    get { return _dataStream; }
    set { _dataStream = value; }
  }

  /// <summary>
  /// The last opened data filename; setting it also sets the current filename
  /// </summary>
  public static string LastFilePath
  {
    get { return _lastFilePath; }
    set
    {
      _lastFilePath = value;
      // Opening a file moves both the last and the current path to it.
      _currentFilePath = value;
    }
  }

  /// <summary>
  /// Resets the current data filename to the default path
  /// </summary>
  public static void ResetCurrentFilePath()
  {
    _currentFilePath = _filePath;
  }

  /// <summary>
  /// Gets the current data filename
  /// </summary>
  public static string CurrentFilePath
  {
    get { return _currentFilePath; }
  }

  /// <summary>
  /// Determine whether a default path is set
  /// </summary>
  public static bool HasDefaultFilePath
  {
    get { return !(_filePath == null); }
  }

  /// <summary>
  /// Indicator whether the last file is suppressed; setting it clears the current stream
  /// </summary>
  public static bool SuppressLastFile
  {
    get { return _suppressLastFile; }
    set
    {
      // Changing suppression always drops the held stream, whatever the new value is.
      _dataStream = null;
      _suppressLastFile = value;
    }
  }

  /// <summary>
  /// Create an encapsulating object for the default path
  /// </summary>
  public static FileInfo DefaultFileInfo
  {
    get { return new FileInfo(_filePath); }
  }

  /// <summary>
  /// Generate a file name from today's date followed by a sequence number one higher
  /// than the highest one found in the directory
  /// </summary>
  /// <param name="directory">Directory to search</param>
  /// <param name="extension">File extension</param>
  /// <returns>File name without extension</returns>
  public static string NextFileName(string directory, string extension)
  {
    string validExtension = extension;

    // Prefixes a dot when missing, so "psd" and ".psd" behave the same.
    if (!string.IsNullOrEmpty(validExtension) && validExtension[0] != '.')
    {
      validExtension = '.' + validExtension;
    }

    // The invariant culture keeps the date digits fixed, for example "20240131-".
    string nowString = DateTime.Now.ToString("yyyyMMdd-", CultureInfo.InvariantCulture);
    string[] extensions = null;
    if (!string.IsNullOrEmpty(validExtension))
    {
      extensions = new[] { validExtension };
    }
    int index = -1;

    // then we find last report with same basename. this file will probably have the highest index and we can just increment it
    var existingReportFilenames = GetFilenames(directory, extensions);
    // Null means the folder is empty, and numbering then starts at 0001.
    if (existingReportFilenames != null)
    {
      index = existingReportFilenames.FindLastIndex(s => IsFileWithStampedNameAndFileExt(s, nowString, validExtension));
    }

    // now we know if we had a priorReport or not
    string sequence;
    if (index < 0)
    {
      sequence = @"0001";
    }
    else
    {
      var lastReportBasename = Path.GetFileNameWithoutExtension(existingReportFilenames[index]) ?? string.Empty;
      lastReportBasename = lastReportBasename.Substring(nowString.Length, lastReportBasename.Length - nowString.Length);
      // A name with only the prefix and no digits passes the filter and then fails to parse; a
      // value above uint range overflows.
      uint lastReportIndex = uint.Parse(lastReportBasename) + 1;
      // Pads to four digits, so 0041 becomes 0042, while 9999 + 1 becomes "10000".
      sequence = lastReportIndex.ToString("0000");
    }

    return string.Format(@"{0}{1}", nowString, sequence);
  }

  /// <summary>
  /// Determine whether a file name is the prefix followed by digits only
  /// </summary>
  /// <param name="filename">Data file</param>
  /// <param name="prefix">Prefix of the filename</param>
  /// <param name="extension">Target extension of the file</param>
  /// <returns>True if the name matches</returns>
  private static bool IsFileWithStampedNameAndFileExt(string filename, string prefix, string extension)
  {
    var checkFilename = Path.GetFileNameWithoutExtension(filename) ?? string.Empty;

    if (checkFilename.StartsWith(prefix))
    {
      // Extension matching here ignores case, as GetFilenames does when comparing extensions.
      if (extension == null || filename.EndsWith(extension, StringComparison.InvariantCultureIgnoreCase))
      {
        var tail = checkFilename.Substring(prefix.Length, checkFilename.Length - prefix.Length);
        // An empty tail has no non-digit characters and is accepted.
        foreach (char c in tail)
        {
          if (!char.IsDigit(c))
          {
            return false;
          }
        }
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Retrieve the neighbouring data file in the folder of the last file
  /// </summary>
  /// <param name="previous">True to goto prev, false to goto next</param>
  /// <returns>Path of the neighbouring file</returns>
  public static string GetAdjacentFile(bool previous)
  {
    string basename, directory;

    if (LastFilePath != null)
    {
      basename = LastFilePath;
      directory = Path.GetDirectoryName(basename);
      basename = Path.GetFileName(basename);
    }
    else
    {
      basename = string.Empty;
      directory = DefaultDirectories.DataFileFolder;
    }

    var filenames = GetFilenames(directory, new[] { @".psd", @".psdata" });
    // Returns null when the folder has no data files; Directory.GetFiles throws if the folder does
    // not exist.
    if (filenames == null || filenames.Count == 0)
    {
      return null;
    }

    int count = filenames.Count;
    // -1 when the last file is missing or its name differs in case from the listing.
    int index = filenames.IndexOf(basename);

    if (!previous)
    {
      // Wraps around: the last file steps to the first, and an unknown file (-1) steps to the
      // first.
      return Path.Combine(directory, filenames[(index + 1) % count]);
    }
    // An unknown file going backward starts from index 0, so it steps to the last file.
    if (index < 0)
    {
      index = 0;
    }
    // Adding count keeps the modulus positive, for example (0 - 1 + 5) % 5 = 4.
    return Path.Combine(directory, filenames[(index - 1 + count) % count]);
  }

  private static List<string> GetFilenames(string directory, string[] extensions)
  {
    // First create a list of all files in the directory
    var allFiles = Directory.GetFiles(directory);
    if (allFiles == null || allFiles.Length == 0)
      return null;

    var files = new List<string>(allFiles.Length);

    foreach (var file in allFiles)
    {
      // A null or empty extension list keeps every file.
      if (extensions == null || extensions.Length == 0)
      {
        files.Add(Path.GetFileName(file));
      }
      else
      {
        var ext = Path.GetExtension(file);

        foreach (var validExt in extensions)
        {
          if (ext.Equals(validExt, StringComparison.InvariantCultureIgnoreCase))
          {
            files.Add(Path.GetFileName(file));
            break;
          }
        }
      }
    }

    // Then sort them, comparing numerical parts of the strings
    files.Sort(CompareFileNames);

    return files;
  }

  /// <summary>
  /// Compare two strings, comparing numeric parts as numbers
  /// </summary>
  /// <param name="strX">Comparator</param>
  /// <param name="strY">Comparator</param>
  /// <returns>Sort order of the two strings</returns>
  public static int CompareFileNames(string strX, string strY)
  {
    var xMatch = _natSortRegex.Match(strX);
    var yMatch = _natSortRegex.Match(strY);

    var xCaptures = xMatch.Groups[1].Captures;
    var yCaptures = yMatch.Groups[1].Captures;

    for (int i = 0; i < xCaptures.Count; ++i)
    {
      string xToken = xCaptures[i].Value;

      // x has more tokens than y after an equal prefix, so x sorts later.
      if (yCaptures.Count <= i)
      {
        return 1;
      }

      string yToken = yCaptures[i].Value;

      // An empty name gives no captures, so this token always has at least one character.
      if (!char.IsDigit(xToken[0]))
      {
        // We ran into a letter
        int isNotEqual = xToken.CompareTo(yToken);
        if (isNotEqual != 0)
        {
          return isNotEqual;
        }
      }
      else
      {
        // Else we're dealing with a number
        if (!char.IsDigit(yToken[0]))
        {
          // A number against a letter is compared as text
          return xToken.CompareTo(yToken);
        }

        // As we've got two numbers, lets compare numbers instead of letters
        if (xToken.Length > yToken.Length)
        {
          // Left padding makes text order match numeric order, for example "9" against "10"
          // becomes "09" against "10", and no integer overflow can occur.
          yToken = yToken.PadLeft(xToken.Length, '0');
        }
        else if (yToken.Length > xToken.Length)
        {
          xToken = xToken.PadLeft(yToken.Length, '0');
        }

        // Equal values with different leading zeros, such as "007" and "7", compare equal.
        int isNotEqual = xToken.CompareTo(yToken);
        if (isNotEqual != 0)
        {
          return isNotEqual;
        }
      }
    }

    // Equal token counts with all tokens equal mean the names sort as equal.
    if (xCaptures.Count == yCaptures.Count)
    {
      return 0;
    }

    // All tokens in x have matched, but (from the if above) there's at least one more in y, 
    // which means the expression must be longer, that it's the greater
    return -1;
  }
}
