/// <summary>
/// Exposes a read-write AllowFocus flag and a write-only Busy flag.
/// </summary>
public interface IBusyIndicator
{
    bool AllowFocus
    {
        get;
        set;
    }

    bool Busy
    {
        set;
    }
}
