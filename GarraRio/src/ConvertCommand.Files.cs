/*
 * Reads the convert command's switches and, on Execute, processes each source in turn, or prints a
 * message when no source or no format was given. Each export is queued on
 * ConsoleProgress.messageQueue as an ImageExportOperation with the destination, format, buffer
 * range and viewport name.
 */
using System;
using Velbebex.GarraRio.Properties;

/// <summary>
/// The convert command's run: each matched source file is queued as an export operation.
/// </summary>
partial class ConvertCommand
{
    private string viewportName;
    private IIndexBuffer<int> bufferRange;

    internal override void AcceptSwitch(string[] args)
    {
        base.AcceptSwitch(args);
        CommandLineParser parser = new CommandLineParser(args, name);
        SetDestination(parser["d"]);
        SetFormat(parser["f"]);
        SetBufferOption(parser["b"]);
        // The same b switch sets both the buffer option and the buffer range.
        bufferRange = ParseBufferRange(parser["b"]);
        viewportName = parser["v"];
        AppHost.a(false);
    }

    internal override void Execute()
    {
        if (sources.Count == 0 || format == null)
        {
            Console.WriteLine();
            ConsoleProgress.WriteLine(string.Format(Resources.cV(), AppInfo2.GetApplicationBrandName()));
            return;
        }
        for (int i = 0; i < sources.Count; i++)
        {
            ProcessSource(i);
        }
    }

    /// <summary> Queues the export of one source file </summary>
    private void a(string file)
    {
        // With no range the export starts at buffer 0 and, when bufferOption is also 0, saves all
        // buffers. Otherwise only the current buffer is saved.
        ConsoleProgress.messageQueue.Enqueue(new ImageExportOperation(file, bufferRange != null ? bufferRange.Minimum : 0, BufferCount(bufferRange),
            destination, format, default(QuietMode), bufferRange, bufferOption == 0 && bufferRange == null ? SavePreference.AllBuffers : SavePreference.CurrentBuffer,
            destinationIsDirectory, animated, viewportName));
    }
}
