using Velbebex.Common.DalDefinitions;

internal partial class VelbebexStreamDriver
{
    /// <summary>
    /// The models of group B (the single-channel ones) stream the other way and play only
    /// waveforms.
    /// </summary>
    private bool UsesAlternateStreaming()
    {
        return ModelGroup == 'B';
    }
}

/// <summary>
/// Generator handler of the units that stream the alternate way: the wave is sent as samples.
/// </summary>
internal class AlternateStreamDriver : ArbitrarySiggenDriver
{
    public AlternateStreamDriver(DeviceBase device) : base(device)
    {
    }
}
