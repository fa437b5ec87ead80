using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A command of the command line, chosen by CommandRouter from its switch.
/// </summary>
abstract class SwitchCommand
{
    protected readonly string name;

    /// <summary> The source files named on the command line </summary>
    protected readonly List<string> sources = new List<string>();

    /// <summary> The buffer option (/b) </summary>
    protected int bufferOption;

    protected SwitchCommand(string commandName)
    {
        name = commandName;
    }

    internal abstract void ShowCommandHelp();

    internal abstract void Execute();

    internal virtual void AcceptSwitch(string[] args)
    {
        sources.Clear();
        ExtractSources(args);
    }

    /// <summary>
    /// Takes every argument that is not a switch and names an existing file or folder.
    /// </summary>
    protected virtual void ExtractSources(string[] args)
    {
        if (args == null)
        {
            return;
        }
        foreach (string arg in args)
        {
            string path = arg.StartsWith("/") ? null : ExistingFullPath(arg);
            if (!string.IsNullOrEmpty(path))
            {
                sources.Add(path);
            }
        }
    }

    /// <summary>
    /// The full path of an existing file or folder (wildcards in the file name allowed), or null.
    /// </summary>
    internal static string ExistingFullPath(string path)
    {
        try
        {
            string full = Path.GetFullPath(path.Trim().Trim('"'));
            string folder = Path.GetDirectoryName(full);
            if (File.Exists(full) || Directory.Exists(full) || (full.IndexOfAny(new[] { '*', '?' }) >= 0 && Directory.Exists(folder)))
            {
                return full;
            }
        }
        catch (Exception)
        {
        }
        return null;
    }

    /// <summary> "/b n" or "/b n:m" (buffers counted from 1) as a range of buffer indices; "all" or none gives null </summary>
    protected static IIndexBuffer<int> ParseBufferRange(string value)
    {
        int first, last;
        string[] parts = (value ?? "").Split(':');
        if (!int.TryParse(parts[0], out first) || first < 1)
        {
            return null;
        }
        last = parts.Length > 1 && int.TryParse(parts[1], out last) && last >= first ? last : first;
        return new ValueLimits<int>(first - 1, last - 1);
    }

    /// <summary> The number of buffers in a range from ParseBufferRange; one without a range </summary>
    protected static int BufferCount(IIndexBuffer<int> range)
    {
        return range != null ? range.Maximum - range.Minimum + 1 : 1;
    }
}
