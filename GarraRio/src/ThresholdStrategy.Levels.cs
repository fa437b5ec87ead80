/// <summary>
/// The level each handle type stands for: the upper or lower threshold, or the threshold plus or
/// minus the hysteresis.
/// </summary>
internal partial class ThresholdStrategy
{
    private TriggerAdapterBase Adapter
    {
        get { return _settingsAdapter.GetDeviceModelAdapters().GetTriggerController().GetTriggerAdapter(); }
    }

    private float Hysteresis
    {
        get { return _settingsAdapter.GetHysteresis().GetValueOrDefault(); }
    }

    /// <summary>
    /// Whether the handle is shown: none while the trigger is off; a threshold needs a trigger
    /// source, the lower one a window trigger, a hysteresis handle an edge in its direction.
    /// </summary>
    public bool IsActive()
    {
        if (_settingsAdapter == null || _settingsAdapter.GetDeviceModelAdapters().GetTriggerController().TriggerConfig.CurrentMode == Velbebex.Common.Dal.TriggerMode.None)
        {
            return false;
        }
        switch (_type)
        {
            case ThresholdType.Threshold:
                return TriggerDirectionNames.GetMainSource(_settingsAdapter.GetDeviceModelAdapters()) > -1;
            case ThresholdType.LowerThreshold:
                return Adapter.IsDualThreshold();
            case ThresholdType.RisingHysteresis:
                return Adapter.AllowsHysteresisConfiguration && _settingsAdapter.HasRisingThreshold;
            default:
                return Adapter.AllowsHysteresisConfiguration && _settingsAdapter.HasFallingThreshold;
        }
    }

    public ThresholdSetting GetThresholdSetting()
    {
        switch (_type)
        {
            case ThresholdType.Threshold:
                return _settingsAdapter.GetV0();
            case ThresholdType.LowerThreshold:
                return _settingsAdapter.GetV180();
            case ThresholdType.RisingHysteresis:
                return new ThresholdSetting(_settingsAdapter.GetV0().Level + Hysteresis);
            default:
                return new ThresholdSetting(_settingsAdapter.GetV0().Level - Hysteresis);
        }
    }

    /// <summary>
    /// Sets the dropped level: a threshold directly, a hysteresis as its distance from the
    /// threshold; the toolbar is told.
    /// </summary>
    public void ApplyLevel(float level)
    {
        switch (_type)
        {
            case ThresholdType.Threshold:
                Adapter.SourceSyncAdapters[0].SetUpperThreshold(level);
                break;
            case ThresholdType.LowerThreshold:
                Adapter.SourceSyncAdapters[0].SetLowerThreshold(level);
                break;
            default:
                _settingsAdapter.GetDeviceModelAdapters().GetTriggerController().TriggerConfig.GetTriggerProperties(Adapter.MainSource).Hysteresis = System.Math.Abs(level - _settingsAdapter.GetV0().Level);
                break;
        }
        _settingsAdapter.GetDeviceModelAdapters().GetTriggerController().OnLevelsChanged();
    }
}
