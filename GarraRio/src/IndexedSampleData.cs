using System.Collections;

/// <summary>
/// The digital samples of a group: one bit array per digital channel (null where the group has no
/// such channel), with the sample indices they cover.
/// </summary>
internal class IndexedSampleData : IBufferIndexSet
{
    private readonly BitArray[] bitArrays;
    private readonly IIndexBuffer<int> indices;
    private readonly uint bufferIndex;

    public IndexedSampleData(BitArray[] bitArrays, IIndexBuffer<int> indices, uint bufferIndex)
    {
        this.bitArrays = bitArrays;
        this.indices = indices;
        this.bufferIndex = bufferIndex;
    }

    public BitArray[] GetBitArrays()
    {
        return bitArrays;
    }

    /// <summary>
    /// How far the samples reach: the length of the longest bit array.
    /// </summary>
    public int MaxXPixels()
    {
        int length = 0;
        foreach (BitArray bits in bitArrays)
        {
            if (bits != null && bits.Length > length)
            {
                length = bits.Length;
            }
        }
        return length;
    }

    public IIndexBuffer<int> Indices
    {
        get { return indices; }
    }

    public uint BufferIndex
    {
        get { return bufferIndex; }
    }

    public IBufferIndexSet Copy(IIndexBuffer<int> indices)
    {
        return new IndexedSampleData(bitArrays, indices, bufferIndex);
    }
}
