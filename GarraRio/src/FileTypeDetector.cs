/*
 * Maps a file name to a FileType by its extension, and maps a FileType to the ImageFormat used to
 * write it. DetectFileType tests the extensions one by one and returns the first match. If the
 * name is empty, has no known extension, or cannot be turned into a path, it returns the value -1.
 * GetImageFormat is what SaveContext.SaveFirstFrame uses to choose the encoder for the first saved
 * frame.
 */
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;

/// <summary>
/// Finds the type of a file.
/// </summary>
internal static class FileTypeDetector
{
    /// <summary>
    /// Finds the currentFileType based on the filename.
    /// </summary>
    /// <param name="strFileName">String containing the name of the file.</param>
    /// <returns>The type of the file.</returns>
    internal static FileType DetectFileType(string strFileName)
    {
        // No FileType member is -1, so this value marks a name with no known extension, and it is
        // returned unchanged if the path fails.
        FileType type = (FileType)(-1);

        try
        {
            // If filename is not empty then look at the end of the string to determine what type of file it is
            if (! string.IsNullOrEmpty(strFileName))
            {
                // The FileInfo constructor throws the exception types caught below for bad or
                // inaccessible paths, so such names give -1 instead of an error.
                FileInfo file = new FileInfo(strFileName);
                // The true argument makes the match case-insensitive with invariant rules, so
                // "Run1.PSDATA" is also a waveform file.
                if (file.FullName.EndsWith(".psdata", true, CultureInfo.InvariantCulture))
                {
                    type = FileType.Waveform;
                }
                else if (file.FullName.EndsWith(".pssettings", true, CultureInfo.InvariantCulture))
                {
                    type = FileType.Settings;
                }
                else if (file.FullName.EndsWith(".psd", true, CultureInfo.InvariantCulture))
                {
                    // The short extensions map to the same types as the long ones: .psd to
                    // Waveform like .psdata, and .pss to Settings like .pssettings.
                    type = FileType.Waveform;
                }
                else if (file.FullName.EndsWith(".pss", true, CultureInfo.InvariantCulture))
                {
                    type = FileType.Settings;
                }
                else if (file.FullName.EndsWith(".csv", true, CultureInfo.InvariantCulture))
                {
                    type = FileType.Csv;
                }
                else if (file.FullName.EndsWith(".txt", true, CultureInfo.InvariantCulture))
                {
                    type = FileType.Txt;
                }
                else if (file.FullName.EndsWith(".png", true, CultureInfo.InvariantCulture))
                {
                    type = FileType.Png;
                }
                else if (file.FullName.EndsWith(".gif", true, CultureInfo.InvariantCulture))
                {
                    type = FileType.Gif;
                }
                else if (file.FullName.EndsWith(".bmp", true, CultureInfo.InvariantCulture))
                {
                    type = FileType.Bmp;
                }
                else if (file.FullName.EndsWith(".mat", true, CultureInfo.InvariantCulture))
                {
                    type = FileType.Mat;
                }
                else if (file.FullName.EndsWith(".psmaths", true, CultureInfo.InvariantCulture))
                {
                    type = FileType.Maths;
                }
                else if (file.FullName.EndsWith(".psreference", true, CultureInfo.InvariantCulture))
                {
                    type = FileType.Reference;
                }
                else if (file.FullName.EndsWith(".xls", true, CultureInfo.InvariantCulture))
                {
                    type = FileType.Xls;
                }
            } 
        } 
        catch (System.Security.SecurityException)
        {
        }
        catch (System.ArgumentException)
        {
        }
        catch (System.UnauthorizedAccessException)
        {
        }
        catch (System.IO.PathTooLongException)
        {
        }
        catch (System.NotSupportedException)
        {
        }

        return type;     
    }

    /// <summary>
    /// The image format written for an image file type; other types are written as PNG.
    /// </summary>
    internal static ImageFormat GetImageFormat(FileType fileType)
    {
        // Only Gif and Bmp get their own format. Any other value falls through to PNG, including
        // Csv and -1.
        switch (fileType)
        {
            case FileType.Gif:
                return ImageFormat.Gif;
            case FileType.Bmp:
                return ImageFormat.Bmp;
            default:
                return ImageFormat.Png;
        }
    }
}
