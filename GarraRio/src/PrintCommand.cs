/*
 * Prints the data files named on the command line. Execute walks the sources list in order.
 * PrintSource turns each entry into one or more paths and hands each to a: the entry itself, the
 * files matched by its wildcard, or the .psd files in its folder. An entry that matches nothing
 * prints an error line, and the remaining entries are still processed.
 */
using System;
using Velbebex.GarraRio.Properties;
using System.IO;
using System.Globalization;

partial class PrintCommand : SwitchCommand
{
    public PrintCommand(string commandName) : base(commandName) {}

    internal override void ShowCommandHelp()
    {
        Console.WriteLine();
        ConsoleProgress.WriteLine("/P,/p - " + Resources.cU() + " /c[onvert]");
        Console.WriteLine();
        ConsoleProgress.WriteLine(" GarraRio /p[rint] <names> [/b [<n>[:<m>]] | all] [/v <viewportname>]");
        Console.WriteLine();
        ConsoleProgress.WriteLine(" <names>            " + Resources.cQ());
        ConsoleProgress.WriteLine(" /b [<n>[:<m>]]|all " + Resources.cN());
        ConsoleProgress.WriteLine(" /v <viewportname>  " + Resources.cT());
        Console.WriteLine();
        ConsoleProgress.WriteLine(" Example: GarraRio /p C:\\Temp\\source.psdata /b 5:9 /v Scope2");
        Console.WriteLine();
    }

    /// <summary>
    /// Each source is handled on its own. An empty list prints an error with the application name.
    /// </summary>
    internal override void Execute()
    {
        if (sources.Count > 0)
        {
            for (int i = 0; i < sources.Count; i++)
            {
                // PrintSource returns nothing, so an entry that matches no file does not stop the
                // rest of the list.
                PrintSource(i);
            }
        }
        else
        {
            Console.WriteLine();
            ConsoleProgress.WriteLine(string.Format(Resources.cV(), AppInfo2.GetApplicationBrandName()));
        }
    }

    /// <summary>
    /// Uses the same matching rules as ConvertCommand.ProcessSource: wildcard names are expanded in
    /// their directory, "*.psd" matches are checked for their suffix, and an extensionless name is
    /// searched as a folder for .psd files.
    /// </summary>
    private void PrintSource(int index)
    {
        bool found = false;
        string source = sources[index];
        // The order of checks matters. Both wildcard forms come before the plain suffixes, because
        // a name such as "x*.psd" also ends in "psd" and would otherwise be passed on unexpanded.
        if (source.EndsWith("*.psdata", true, CultureInfo.InvariantCulture))
        {
            DirectoryInfo directory = new DirectoryInfo(Path.GetDirectoryName(source));
            foreach (FileInfo fileInfo in directory.GetFiles(Path.GetFileName(source)))
            {
                found = true;
                a(fileInfo.FullName);
            }
        }
        else if (source.EndsWith("*.psd", true, CultureInfo.InvariantCulture))
        {
            DirectoryInfo directory = new DirectoryInfo(Path.GetDirectoryName(source));
            foreach (FileInfo fileInfo in directory.GetFiles(Path.GetFileName(source)))
            {
                // GetFiles with "*.psd" can also return a name such as "run.psdata". That name
                // fails this suffix test, so it is skipped.
                if (fileInfo.FullName.EndsWith("psd", true, CultureInfo.InvariantCulture))
                {
                    found = true;
                    a(fileInfo.FullName);
                }
            }
        }
        else if (source.EndsWith("psdata", true, CultureInfo.InvariantCulture))
        {
            found = true;
            a(source);
        }
        else if (source.EndsWith("psd", true, CultureInfo.InvariantCulture))
        {
            found = true;
            a(source);
        }
        else
        {
            // Throws if the folder does not exist.
            DirectoryInfo openPath = new DirectoryInfo(source);
            foreach (FileInfo fileInfo in openPath.GetFiles("*.psd"))
            {
                found = true;
                a(fileInfo.FullName);
            }
        }
        // found stays false only when no path reached a, for example an empty folder or a wildcard
        // with no matches.
        if (!found)
        {
            Console.WriteLine();
            ConsoleProgress.WriteLine(Resources.cA());
        }
    }
}
