internal partial class ThresholdStrategy
{
    private readonly ThresholdType _type;

    /// <summary>
    /// Which of a threshold line's four handles a strategy drags.
    /// </summary>
    internal enum ThresholdType
    {
        Threshold,
        LowerThreshold,
        RisingHysteresis,
        FallingHysteresis
    }
}
