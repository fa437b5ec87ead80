/// <summary>
/// A trigger threshold's level in the trigger source's volts.
/// </summary>
internal struct ThresholdSetting
{
    public float Level;

    public ThresholdSetting(float level)
    {
        Level = level;
    }
}
