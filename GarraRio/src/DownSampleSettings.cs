/*
 * Wraps another decimation settings object, passing through its channel count while reporting no
 * index buffer and a down-sample ratio of 1.
 */
using Velbebex.Common.Dal;

partial class DownSampleSettings : IDecimationSettings
{
    private readonly IDecimationSettings gaz;

    public DownSampleSettings(IDecimationSettings gaz)
    {
        this.gaz = gaz;
    }

    public IIndexBuffer<uint> Indices { get { return null; } }

    public uint DownSampleRatio { get { return 1u; } }

    public int NumChannels { get { return this.gaz.NumChannels; } }

    public bool IsNotNull(DownSampleSettings other) { return !ReferenceEquals(null, other); }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        // Any two DownSampleSettings instances compare equal, which the constant hash code of 0
        // keeps consistent; an object of a derived type is never equal.
        if (obj.GetType() != typeof(DownSampleSettings)) return false;
        return this.IsNotNull((DownSampleSettings)obj);
    }

    public override int GetHashCode()
    {
        return 0;
    }
}
