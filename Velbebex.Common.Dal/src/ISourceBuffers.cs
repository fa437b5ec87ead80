/// <summary>
/// Buffer sets made of min, max and average arrays with a settable offset, and a store that takes
/// spans from them.
/// </summary>
public interface IDataStore
{
    void Store(ISourceBuffers src, int srcIndex, int length, int destIndex);
}

public interface ISourceBuffers
{
    void SetSourceOffset(int offset);

    short[][] MinValues
    {
        get;
    }

    short[][] MaxValues
    {
        get;
    }

    short[][] AverageValues { get; }

    int Offset
    {
        get;
    }
}
