/// <summary>
/// The progress display that AutoRepeatController drives: shown or hidden, and how far along.
/// </summary>
internal interface IProgressDisplay
{
    void ShowProgress(bool shown);

    void SetProgress(uint done, uint total);

    bool IsProgressShown();
}
