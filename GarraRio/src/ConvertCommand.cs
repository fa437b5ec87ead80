/*
 * Handles the convert command's options: it prints the help text, turns source arguments into
 * files passed to a, and validates the destination and output format switches. ExtractSources
 * gathers arguments that contain a backslash as sources, and ProcessSource expands one of them by
 * wildcard, as a single file or as a directory. The Set methods store switch values and ignore
 * null or empty input.
 */
using System;
using System.Linq;
using Velbebex.GarraRio.Properties;
using System.IO;
using System.Globalization;

partial class ConvertCommand : SwitchCommand
{
    private string destination;
    private bool destinationIsDirectory;
    private string format;
    private bool animated;

    public ConvertCommand(string commandName) : base(commandName) {}

    internal override void ShowCommandHelp()
    {
        Console.WriteLine();
        ConsoleProgress.WriteLine("/C,/c - " + Resources.cy() + " /p[rint]");
        Console.WriteLine();
        ConsoleProgress.WriteLine(" GarraRio /c[onvert] <names> [/d <names>] /f <format> [/q] [/b [<n>[:<m>]] | [all]] [/v <viewportname>]");
        Console.WriteLine();
        ConsoleProgress.WriteLine(" <names>            " + Resources.cQ());
        ConsoleProgress.WriteLine(" /d <names>         " + Resources.cO());
        ConsoleProgress.WriteLine(" /f <format>        " + Resources.cP());
        ConsoleProgress.WriteLine(" /q                 " + Resources.cS());
        ConsoleProgress.WriteLine(" /b [<n>[:<m>]]|all " + Resources.cN());
        ConsoleProgress.WriteLine(" /v <viewportname>  " + Resources.cT());
        Console.WriteLine();
        ConsoleProgress.WriteLine(" Example: GarraRio /c C:\\Temp\\source.psdata /f png /b 5:9 /v Scope2");
        Console.WriteLine();
    }

    private bool ProcessSource(int index)
    {
        bool result = false;
        string source = sources[index];
        // Wildcard cases are tested before plain endings because a pattern such as C:\dir\*.psd
        // also ends with psd and would otherwise be treated as one file.
        if (source.EndsWith("*.psdata", true, CultureInfo.InvariantCulture))
        {
            DirectoryInfo directory = new DirectoryInfo(Path.GetDirectoryName(source));
            foreach (FileInfo file in directory.GetFiles(Path.GetFileName(source)))
            {
                result = true;
                a(file.FullName);
            }
        }
        else if (source.EndsWith("*.psd", true, CultureInfo.InvariantCulture))
        {
            DirectoryInfo directory = new DirectoryInfo(Path.GetDirectoryName(source));
            foreach (FileInfo file in directory.GetFiles(Path.GetFileName(source)))
            {
                // A three-letter extension pattern in GetFiles also matches longer extensions that
                // start with it, so *.psd returns .psdata files too; this check drops them.
                if (file.FullName.EndsWith("psd", true, CultureInfo.InvariantCulture))
                {
                    result = true;
                    a(file.FullName);
                }
            }
        }
        else if (source.EndsWith("psdata", true, CultureInfo.InvariantCulture))
        {
            result = true;
            a(source);
        }
        else if (source.EndsWith("psd", true, CultureInfo.InvariantCulture))
        {
            result = true;
            a(source);
        }
        else
        {
            // Any other source is taken as a directory, and every file the *.psd pattern matches
            // in it is processed.
            DirectoryInfo openPath = new DirectoryInfo(source);
            foreach (FileInfo file in openPath.GetFiles("*.psd"))
            {
                result = true;
                a(file.FullName);
            }
        }
        // An empty wildcard match or directory prints a message and returns false.
        if (!result)
        {
            Console.WriteLine();
            ConsoleProgress.WriteLine(Resources.cA());
        }
        return result;
    }

    protected override void ExtractSources(string[] args)
    {
        if (args == null || args.Length <= 0)
        {
            return;
        }
        string previous = "";
        foreach (string arg in args)
        {
            if (arg.Contains("\\"))
            {
                // An argument right after /d is the destination, not a source; the comparison is
                // case-sensitive.
                if (previous != "/d")
                {
                    string path = SwitchCommand.ExistingFullPath(arg);
                    if (!string.IsNullOrEmpty(path))
                    {
                        sources.Add(path);
                    }
                }
            }
            previous = arg;
        }
    }

    private void SetBufferOption(string value)
    {
        // Any non-empty value selects 0; null or empty selects 1.
        bufferOption = ((!string.IsNullOrEmpty(value)) ? 0 : 1);
    }

    private void SetDestination(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return;
        }
        string trimmed = value.Trim();
        // destinationIsDirectory is passed by reference, so a failed check can still change it
        // while destination keeps its earlier value.
        string validated = ValidateDestination(trimmed, ref destinationIsDirectory);
        if (!string.IsNullOrEmpty(validated))
        {
            destination = validated;
        }
    }

    private void SetFormat(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return;
        }
        // Formats are stored lowercase: PNG becomes png with animated cleared, and agif or
        // animatedgif becomes gif with animated set. Any other value leaves format unchanged and
        // clears animated.
        if (IsSupportedFormat(value.ToLower()))
        {
            format = value.ToLower();
            animated = false;
        }
        else if (value.ToLower() == "agif" || value.ToLower() == "animatedgif")
        {
            format = "gif";
            animated = true;
        }
        else
        {
            animated = false;
        }
    }

    private static bool IsSupportedFormat(string value)
    {
        // Case-insensitive test against the eight accepted format names.
        if (value.ToLower() == "psdata".ToLower() || value.ToLower() == "csv".ToLower() || value.ToLower() == "txt".ToLower() || value.ToLower() == "png".ToLower() || value.ToLower() == "gif".ToLower() || value.ToLower() == "bmp".ToLower() || value.ToLower() == "pssettings".ToLower() || value.ToLower() == "mat".ToLower())
        {
            return true;
        }
        return false;
    }

    private static string ValidateDestination(string path, ref bool isDirectory)
    {
        string result;
        try
        {
            // An existing directory wins; otherwise the path counts as a file when its parent
            // directory exists, and anything else yields null.
            if (Directory.Exists(path))
            {
                result = path;
                isDirectory = true;
            }
            else if (new FileInfo(path).Directory.Exists)
            {
                result = path;
                isDirectory = false;
            }
            else
            {
                result = null;
                isDirectory = false;
            }
        }
        catch (System.Security.SecurityException)
        {
            // Path and access exceptions from these checks all mean an invalid destination;
            // isDirectory then keeps its incoming value.
            result = null;
        }
        catch (ArgumentException)
        {
            result = null;
        }
        catch (UnauthorizedAccessException)
        {
            result = null;
        }
        catch (PathTooLongException)
        {
            result = null;
        }
        catch (NotSupportedException)
        {
            result = null;
        }
        return result;
    }
}
