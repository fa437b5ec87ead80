partial class TriggerSettingsReader
{
    /// <summary>
    /// A window trigger: the adornment spans its two thresholds.
    /// </summary>
    public bool IsTriggerAdornment()
    {
        return _deviceModelAdapters.GetTriggerController().GetTriggerAdapter().IsDualThreshold();
    }

    /// <summary>
    /// The upper threshold.
    /// </summary>
    public ThresholdSetting GetV0()
    {
        return new ThresholdSetting(_deviceModelAdapters.GetTriggerController().GetTriggerAdapter().SourceSyncAdapters[0].GetUpperThreshold());
    }

    /// <summary>
    /// The lower threshold.
    /// </summary>
    public ThresholdSetting GetV180()
    {
        return new ThresholdSetting(_deviceModelAdapters.GetTriggerController().GetTriggerAdapter().SourceSyncAdapters[0].GetLowerThreshold());
    }
}
