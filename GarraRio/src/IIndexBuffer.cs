/// <summary>
/// A range of sample indices, from Minimum up to Maximum.
/// </summary>
internal interface IIndexBuffer<T>
{
    T Minimum { get; }

    T Maximum { get; }
}
