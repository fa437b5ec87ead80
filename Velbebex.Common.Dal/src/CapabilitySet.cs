public partial class CapabilitySet
{
    private readonly bool _demoMode;

    /// <summary>
    /// Keeps the caps array itself, not a copy, so later changes to it show through; a null array
    /// makes NumCaps and every scan below throw on Length.
    /// </summary>
    public CapabilitySet(Capability[] caps,
        bool isDemo)
    {
        _demoMode = isDemo;
        _caps = caps;
    }
    #region Properties

    public int NumCaps
    {
        get { return _caps.Length; }
    }

    /// <summary>
    /// Scans from index 0 and returns the first index where HasFlag(i, 2) holds, or -1 when none
    /// does, including an empty array; e.g. if entries 1 and 4 match, the result is 1.
    /// </summary>
    public int IndexOfFirstFlagTwo()
    {
        int capturePropertyId = -1;
        for(int i = 0; i < _caps.Length; i++)
        {
            if (HasFlag(i, 2))
            {
                capturePropertyId = i;
                break;
            }
        }
        return capturePropertyId;
    }
    /// <summary>
    /// Same first-match scan with flag 8.
    /// </summary>
    public int IndexOfFirstFlagEight()
    {
        int orientationPropertyId = -1;
        for (int i = 0; i < _caps.Length; i++)
        {
            if (HasFlag(i, 8))
            {
                orientationPropertyId = i;
                break;
            }
        }
        return orientationPropertyId;
    }
    /// <summary>
    /// Same first-match scan with flag 4.
    /// </summary>
    public int IndexOfFirstFlagFour()
    {
        int framePropertyID = -1;
        for (int i = 0; i < _caps.Length; i++)
        {
            if (HasFlag(i, 4))
            {
                framePropertyID = i;
                break;
            }
        }
        return framePropertyID;
    }
    /// <summary>
    /// Unlike the scans above, this visits every entry and counts each match, returning 0 for an
    /// empty array.
    /// </summary>
    public int CountWithCapability(Capability id)
    {
        int count = 0;
        for (int i = 0; i < _caps.Length; i++)
        {
            if (HasFlag(i, (ushort)id))
            {
                count++;
            }
        }
        return count;
    }
    public int CountWithFlagOne()
    {
        // Counts with the Capability value 1.
        return CountWithCapability((Capability)1);
    }
    public bool IsDemoMode
    {
        get { return _demoMode; }
    }

    #endregion
}
