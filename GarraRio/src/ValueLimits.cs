/// <summary>
/// The least and greatest value a quantity takes.
/// </summary>
internal class ValueLimits<T> : IIndexBuffer<T>
{
    private readonly T minimum;
    private readonly T maximum;

    public ValueLimits(T minimum, T maximum)
    {
        this.minimum = minimum;
        this.maximum = maximum;
    }

    public T Minimum
    {
        get { return minimum; }
    }

    public T Maximum
    {
        get { return maximum; }
    }
}
