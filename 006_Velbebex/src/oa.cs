/// <summary>
/// The progress display that AutoRepeatController drives: shown or hidden, and how far along.
/// </summary>
internal interface oa
{
    void a(bool shown);

    void a(uint done, uint total);

    bool a();
}
