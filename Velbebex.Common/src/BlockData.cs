using System;

///<summary>
///Shared data arrays of a block of samples.
///</summary>
public struct BlockData<T0>
{
    /// <summary>
    /// The data minima.
    /// </summary>
    public readonly T0[] MinValues;
    /// <summary>
    /// The data maxima.
    /// </summary>
    public readonly T0[] MaxValues;
    /// <summary>
    /// The indexes for that data.
    /// </summary>
    public readonly Range<uint> Indices;
    ///<summary>
    /// For timestamp charts, the timestamps.
    ///</summary>
    public readonly NumberArray Times;

    /// <summary>
    /// Used to create a new <see cref="BlockData{T0}"/>.
    /// </summary>
    /// <param name="minValues">The data minima.</param>
    /// <param name="maxValues">The data maxima.</param>
    /// <param name="indices">The indices of the data.</param>
    /// <param name="times">For timestamp charts, the timestamps.</param>
    public BlockData(T0[] minValues, T0[] maxValues, Range<uint> indices, NumberArray times)
    {
        // Arrays are stored by reference, not copied. readonly only stops the fields being
        // reassigned, so everyone sharing the arrays sees changes to their elements.
        this.MinValues = minValues;
        this.MaxValues = maxValues;
        Indices = indices;
        Times = times;
    }
}
