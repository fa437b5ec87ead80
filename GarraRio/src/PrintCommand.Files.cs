/// <summary>
/// The print command's run: each matched source file is queued as a load-and-print operation.
/// </summary>
partial class PrintCommand
{
    private string viewportName;
    private IIndexBuffer<int> bufferRange;

    internal override void AcceptSwitch(string[] args)
    {
        base.AcceptSwitch(args);
        CommandLineParser parser = new CommandLineParser(args, name);
        bufferOption = string.IsNullOrEmpty(parser["b"]) ? 1 : 0;
        bufferRange = ParseBufferRange(parser["b"]);
        viewportName = parser["v"];
        AppHost.a(false);
    }

    /// <summary> Queues the printing of one source file </summary>
    private void a(string file)
    {
        ConsoleProgress.messageQueue.Enqueue(new LoadFileOperation(file, bufferRange != null ? bufferRange.Minimum : 0, BufferCount(bufferRange),
            bufferOption == 0 && bufferRange == null ? SavePreference.AllBuffers : SavePreference.CurrentBuffer, viewportName, bufferRange));
    }
}
