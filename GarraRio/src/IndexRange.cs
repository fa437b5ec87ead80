/// <summary>
/// The sample indices a capture holds; two ranges with the same ends are equal.
/// </summary>
internal class IndexRange : IIndexBuffer<uint>, IIndexBuffer<int>
{
    /// <summary>
    /// The bounds are fixed at construction, which keeps Equals and GetHashCode stable.
    /// </summary>
    private readonly uint minimum;
    private readonly uint maximum;

    public IndexRange(uint minimum, uint maximum)
    {
        this.minimum = minimum;
        this.maximum = maximum;
    }

    public uint Minimum
    {
        get { return minimum; }
    }

    public uint Maximum
    {
        get { return maximum; }
    }

    int IIndexBuffer<int>.Minimum
    {
        // A plain cast, unchecked by default, so values above int.MaxValue come out negative.
        // 3000000000 becomes -1294967296.
        get { return (int)minimum; }
    }

    int IIndexBuffer<int>.Maximum
    {
        get { return (int)maximum; }
    }

    public override bool Equals(object obj)
    {
        IndexRange other = obj as IndexRange;
        // as also accepts subclass instances with the same bounds.
        return other != null && other.minimum == minimum && other.maximum == maximum;
    }

    public override int GetHashCode()
    {
        // Equal ranges always hash equally. For minimum 1 and maximum 2, the hash is 397 ^ 2 =
        // 399.
        return (int)(minimum * 397 ^ maximum);
    }
}
