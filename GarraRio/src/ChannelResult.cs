/// <summary>
/// The samples of one channel in one buffer element, in volts, with the sample indices they cover.
/// </summary>
internal class ChannelResult : IBufferIndexSet
{
    private readonly NumberArray samples;
    private readonly IIndexBuffer<int> indices;
    private readonly uint bufferIndex;

    public ChannelResult(NumberArray samples, IIndexBuffer<int> indices, uint bufferIndex)
    {
        this.samples = samples;
        this.indices = indices;
        this.bufferIndex = bufferIndex;
    }

    public NumberArray Samples
    {
        get { return samples; }
    }

    /// <summary>
    /// The sample values; null when the result holds no samples.
    /// </summary>
    public NumberArray b()
    {
        return samples;
    }

    public float[] GetValues()
    {
        return samples == null ? null : samples.GetValues;
    }

    public IIndexBuffer<int> Indices
    {
        get { return indices; }
    }

    public uint BufferIndex
    {
        get { return bufferIndex; }
    }

    /// <summary>
    /// The same samples over other indices.
    /// </summary>
    public IBufferIndexSet Copy(IIndexBuffer<int> indices)
    {
        return new ChannelResult(samples, indices, bufferIndex);
    }
}
