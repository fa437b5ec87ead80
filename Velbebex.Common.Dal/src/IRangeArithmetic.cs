/// <summary>
/// Comparison, subtraction and a smallest-magnitude check over T, for range rules.
/// </summary>
internal interface IRangeArithmetic<T>
{
    bool LessThan(T o1, T o2);

    T Subtract(T o1, T o2);

    T CheckSmallestAbsolute(T value, T smallestAbsolute);
}
