public partial class CapabilitySet
{
    private readonly Capability[] _caps;

    /// <summary>
    /// Whether capability i carries all bits of flag.
    /// </summary>
    public bool HasFlag(int i, ushort flag)
    {
        return ((ushort)_caps[i] & flag) == flag && flag != 0;
    }
}
