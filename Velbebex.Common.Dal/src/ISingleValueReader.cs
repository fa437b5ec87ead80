/// <summary>
/// Reads one value from a short buffer and reports whether that value's time can be given.
/// </summary>
internal interface ISingleValueReader
{
    bool CanReportSingleValueTime { get; }

    long GetSingleValue(short[] buffer);
}
