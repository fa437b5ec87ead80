using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

/// <summary>
/// This class manages IO for snapshots
/// </summary>
class CaptureFileSet
{
    // List of filenames that this class is managing
    private List<String> _filenames;
    private readonly object _lock = new object();

    private readonly List<Stream> _streams = new List<Stream>();
    private readonly ASCIIEncoding _ascii = new ASCIIEncoding();
    private volatile bool _opened;
    private int _curIndex = -1;
    private readonly string _base; // The path to the snapshot file, excluding the rest of the filename.
    private readonly string _ext; // The expected extension of the snapshot files.
    private string _shortname; // The filename (no path) of the basis of the snapshot.

    /// <summary>
    /// Create a CaptureFileSet object
    /// </summary>
    /// <param name="length">Number of files to create IO for</param>
    /// <param name="path">The full path to the file, including any extension</param>
    /// <param name="ext">The extension to give the file if only one file needed</param>
    /// <param name="create">Whether to create a new list of filenames or not</param>
    public CaptureFileSet(int length, String path, String ext, bool create)
    {
        // Starts before the first stream so that the first NextStream call moves to index 0.
        _curIndex = -1;
        // Remove any extension from the path.
        path = Path.GetDirectoryName(path) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(path);
        _base = path;
        _ext = ext;
        // When create is false the filename list stays null until AppendFileNames fills it.
        if (create)
        {
            _filenames = createFilenames(path, ext, length);
        }
    }

    /// <summary>
    /// Get the string containg the leading zeros for the supplied sequence number.
    /// </summary>
    /// <param name="cur">Current number to be appended</param>
    /// <param name="of">Total numbers</param>
    /// <returns>String containing the leading zeros for the sequence numbers</returns>
    private static string LeadingZeros(int cur, int of)
    {
        int currentSize = Convert.ToString(cur).Length;
        int total = Convert.ToString(of).Length;
        String rtn = "";

        for (int i = 0; i < (total - currentSize); ++i)
        {
            rtn += "0";
        }

        return rtn;
    }

    /// <summary>
    /// Create a list of files with name FILENAME_CURRENT.EXT
    /// Where CURRENT is the sequence number of the file zero-filled
    /// </summary>
    /// <param name="filename">The base filename in FILENAME.EXT format</param>
    /// <param name="ext">The extended to use for files</param>
    /// <param name="length">Number of files to create in the list</param>
    /// <returns>List of filenames</returns>
    private List<String> createFilenames(String filename, String ext, int length)
    {
        List<String> rtn = new List<String>();

        // A single file gets no sequence suffix: base.ext.
        if (length == 1)
        {
            String fn = filename + "." + ext;
            rtn.Add(fn);

            UserFileSession.LastFilePath = fn;
        }
        else
        {
            for (int i = 1; i <= length; i++)
            {
                String fn = filename;
                String leadingZeros = LeadingZeros(i, length);

                // The short name is set only on the multi-file path, so a single file leaves it
                // unset and skips the directory scan in GetExistingFiles.
                _shortname = Path.GetFileName(fn);
                fn = fn + "_" + leadingZeros + Convert.ToString(i) + "." + ext;

                rtn.Add(fn);

                UserFileSession.LastFilePath = fn;
            }
        }

        return rtn;
    }

    /// <summary>
    /// Appends further filenames to the list, keeping existing entries.
    /// </summary>
    /// <param name="current">Current number of snapshots</param>
    /// <param name="plus">The extra number of files we want to save to the list.</param>
    public void AppendFileNames(int current, int plus)
    {
        if (_filenames == null)
        {
            _filenames = new List<String>();
        }

        for (int i = current+1; i <= (current + plus); i++)
        {
            String fn = _base;
            String leadingZeros = LeadingZeros(i, plus);

            fn = fn + "_" + leadingZeros + Convert.ToString(i) + "." + _ext;
            _filenames.Add(fn);

            UserFileSession.LastFilePath = fn;
        }
    }

    /// <summary>
    /// Looks at the files on disk and returns which exist.
    /// </summary>
    public void GetExistingFiles(out List<string> foundOnDisk)
    {
        // Look at whether our files reported as existing still do.
        foundOnDisk = new List<string>();

        // Throws if the filename list was never created.
        foreach (string expectedFile in _filenames)
        {
            if (File.Exists(expectedFile) && (Path.GetExtension(expectedFile) == ("." + _ext)))
            {
                foundOnDisk.Add(Path.GetFileName(expectedFile));
            }
        }

        // Look at whether we can find our snapshots in our directory.
        // (gives closest estimate since we can't know how many actually collected).
        if (!string.IsNullOrEmpty(_base) &&
            !string.IsNullOrEmpty(_shortname))
        {
            var directory = Path.GetDirectoryName(_base);

            var foundFiles = Directory.GetFiles(directory);

            if (foundFiles != null &&
                foundFiles.Length > 0)
            {
                foreach (string foundFile in foundFiles)
                {
                    // A substring match, so any file in the folder whose path contains the short
                    // name and has the right extension is counted.
                    if (foundFile.Contains(_shortname) && (Path.GetExtension(foundFile) == "." + _ext))
                    {
                        var fileName = Path.GetFileName(foundFile);
                        if (!foundOnDisk.Contains(fileName))
                        {
                            foundOnDisk.Add(Path.GetFileName(foundFile));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Used to find out the last file number that we have saved before.
    /// Useful when restarting a new circular buffer, to avoid overwriting
    /// previous capture files.
    /// </summary>
    /// <param name="base">The base file path, including extension, but not capture number</param>
    /// <param name="ext">The extension of the files, e.g. psdata, csv</param>
    /// <returns>The largest file number found, or 0 if there is none.</returns>
    public static int GetLastIndex(String @base, string ext)
    {
        List<string> foundOnDisk = new List<String>();

        string shortname = Path.GetFileNameWithoutExtension(@base);

        if (!string.IsNullOrEmpty(@base) &&
            !string.IsNullOrEmpty(shortname))
        {
            var directory = Path.GetDirectoryName(@base);

            var foundFiles = Directory.GetFiles(directory);

            if (foundFiles != null &&
                foundFiles.Length > 0)
            {
                foreach (string foundFile in foundFiles)
                {
                    if (foundFile.Contains(shortname) && (Path.GetExtension(foundFile) == "." + ext))
                    {
                        var fileName = Path.GetFileName(foundFile);
                        if (!foundOnDisk.Contains(fileName))
                        {
                            foundOnDisk.Add(Path.GetFileName(foundFile));
                        }
                    }
                }
            }
        }

        int last = 0;

        // Extract last used number from the files which exist
        ArrayList numbers = new ArrayList();

        foreach (string foundFile in foundOnDisk)
        {
            String number = foundFile.Replace("." + ext, "");
            // Leading zeros in the stripped text still parse, so run_007 counts as 7.
            number = number.Replace(shortname + "_", "");
            int intNumber;

            if (Int32.TryParse(number, out intNumber))
            {
                numbers.Add(intNumber);
            }
        }

        // Cycle through the found files and use the largest number
        if (numbers.Count > 0)
        {
            last = (int)numbers[0];

            for (int i = 1; i < numbers.Count; ++i)
            {
                if ((int)numbers[i] > last)
                    last = (int)numbers[i];
            }
        }

        return last;
    }

    /// <summary>
    /// Skips reopening after any earlier open attempt, even one where some files failed.
    /// </summary>
    public bool EnsureOpen()
    {
        if (_opened)
        {
            return true;
        }

        List<String> failedFiles;

        return TryOpenFiles(out failedFiles);
    }

    /// <summary>
    /// Opens a stream for every file in the list.
    /// </summary>
    /// <param name="failedFiles">The files that could not be opened</param>
    /// <returns>True if every file was opened</returns>
    public bool TryOpenFiles(out List<String> failedFiles)
    {
        lock (_lock)
        {
            failedFiles = new List<String>();

            foreach (String filename in _filenames)
            {
                try
                {
                    // FileMode.Create truncates any existing file, and FileShare.None locks it
                    // against other openers.
                    Stream stream = File.Open(filename, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
                    _streams.Add(stream);
                }
                catch (Exception)
                {
                    // A failed file adds no stream, so stream indexes no longer line up with
                    // filename indexes.
                    failedFiles.Add(filename);
                }
            }

            // Marked opened even when some files failed.
            _opened = true;
        }

        return failedFiles.Count == 0;
    }

    public void CloseFiles()
    {
        lock (_lock)
        {
            // Closed streams are removed from the list and the index is reset.
            _opened = false;

            foreach (Stream s in _streams)
            {
                s.Close();
            }

            _streams.Clear();
            _curIndex = -1;
        }
    }

    /// <summary>
    /// Get stream for next file in list
    /// </summary>
    /// <returns>The stream for the next file</returns>
    public Stream NextStream(bool close)
    {
        lock (_lock)
        {
            // The stream at index 0 is never closed here, because of the greater-than-zero test.
            if (close && _curIndex > 0)
            {
                _streams[_curIndex].Close();
            }

            ++_curIndex;
        }

       // Read outside the lock. Moving past the last stream throws ArgumentOutOfRangeException.
       return _streams[_curIndex];
    }

    /// <summary>
    /// Write a string to the current file/stream
    /// </summary>
    /// <param name="str">The string to be written</param>
    public void WriteText(string str)
    {
        // Writes to whatever stream NextStream last returned; calling this before NextStream uses
        // index -1 and throws.
        lock (_lock)
        {
            // ASCII encoding turns any non-ASCII character into '?'.
            byte[] write = _ascii.GetBytes(str);
            _streams[_curIndex].Write(write, 0, write.Length);
        }
    }
}
