/// <summary>
/// The slow-sampling transition: the index of the collection time per division from which
/// captures are shown as they are sampled.
/// </summary>
partial class StateNotifier
{
    private static readonly int[] transitions = { 100, 200, 500, 1000, 2000, 5000 };

    public int a()
    {
        return gal.Value;
    }

    public void SetProvider(int transition)
    {
        gal.Value = transition;
    }

    /// <summary> The transition choices in ms per division </summary>
    public int[] lui()
    {
        return (int[])transitions.Clone();
    }
}
