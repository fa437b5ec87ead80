/// <summary>
/// Names a feature: its number and, for per-channel features, the channel or source index.
/// </summary>
public sealed class FeatureId
{
    private readonly int number;
    private readonly int index;

    private FeatureId(int number, int index)
    {
        this.number = number;
        this.index = index;
    }

    public static FeatureId a(int number)
    {
        return new FeatureId(number, 0);
    }

    public static FeatureId a(int number, int index)
    {
        return new FeatureId(number, index);
    }

    public int Number
    {
        get { return number; }
    }

    public int Index
    {
        get { return index; }
    }

    /// <summary>
    /// Part 0 is the index, part 1 the feature number.
    /// </summary>
    public int ValueAt(int part)
    {
        return part == 0 ? index : number;
    }

    public int GetChannelFromIndex()
    {
        return index;
    }

    public override bool Equals(object obj)
    {
        FeatureId other = obj as FeatureId;
        return other != null && other.number == number && other.index == index;
    }

    public override int GetHashCode()
    {
        return number * 397 ^ index;
    }

    public override string ToString()
    {
        return number + "[" + index + "]";
    }
}
