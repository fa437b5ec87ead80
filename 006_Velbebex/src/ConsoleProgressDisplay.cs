/// <summary>
/// The auto-repeat progress of a window the command line opens (no main window): written to the console.
/// </summary>
internal sealed class ConsoleProgressDisplay : oa
{
    private bool shown;

    public void a(bool shown)
    {
        this.shown = shown;
    }

    public void a(uint done, uint total)
    {
        if (shown)
        {
            ConsoleProgress.WriteTruncated(done + " / " + total);
        }
    }

    public bool a()
    {
        return shown;
    }
}
