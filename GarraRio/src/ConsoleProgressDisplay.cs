/// <summary>
/// The auto-repeat progress of a window the command line opens (no main window): written to the console.
/// </summary>
internal sealed class ConsoleProgressDisplay : IProgressDisplay
{
    private bool shown;

    public void ShowProgress(bool shown)
    {
        this.shown = shown;
    }

    public void SetProgress(uint done, uint total)
    {
        if (shown)
        {
            ConsoleProgress.WriteTruncated(done + " / " + total);
        }
    }

    public bool IsProgressShown()
    {
        return shown;
    }
}
