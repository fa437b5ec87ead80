using System;

/// <summary>
/// Counts the steps of a job of known length; each Update reports the fraction done so far.
/// </summary>
internal class ProgressTracker : IDisposable
{
    private readonly int total;
    private int done;

    public ProgressTracker(int total)
    {
        this.total = total;
    }

    public void Update(ValueChangedHandler<float> progress)
    {
        done = Math.Min(done + 1, total);
        progress(total > 0 ? (float)done / total : 1f);
    }

    /// <summary>
    /// A job ended before its last step still reports that it is done.
    /// </summary>
    public void Dispose()
    {
        done = total;
    }
}
