/*
 * Produces a report path from a directory, a base name and the current year, month and day, adding
 * a counter suffix until no existing file has that name.
 */
using System.IO;

internal class UniqueReportPath
{
    public static string GenerateUniqueFileName(string directory, string baseName, string extension)
    {
        try
        {
            string result = BuildFileName(directory, baseName, 0, extension);
            int num = 1;
            // The first candidate has no suffix and the next is (2), because num is incremented
            // before use, so (1) is never produced.
            while (File.Exists(result))
            {
                num++;
                result = BuildFileName(directory, baseName, num, extension);
            }
            return result;
        }
        catch
        {
        }
        // Any exception while building or probing paths yields null.
        return null;
    }

    private static string BuildFileName(string directory, string baseName, int index, string extension)
    {
        System.DateTime now = System.DateTime.Now;
        string format;
        if (index > 0)
        {
            format = "{0}_{1}_{2:00}_{3:00} ({4})";
        }
        else
        {
            format = "{0}_{1}_{2:00}_{3:00}";
        }
        return System.IO.Path.Combine(directory, Path.ChangeExtension(string.Format(format, new object[]
        {
            baseName,
            now.Year,
            now.Month,
            now.Day,
            index
        }), extension));
    }
}
