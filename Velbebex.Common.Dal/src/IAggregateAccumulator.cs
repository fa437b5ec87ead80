/// <summary>
/// Resettable accumulator fed spans as start, length and total length.
/// </summary>
public interface IAggregateAccumulator
{
    void Reset();

    void AcceptData(int start, int length, int totalLength);
}
