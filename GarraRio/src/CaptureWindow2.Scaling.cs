internal partial class CaptureWindow2
{
    /// <summary>
    /// The probe scaling of the trigger's source channel, which turns its volts into the graph's
    /// units; a source that is no input channel is not scaled.
    /// </summary>
    public IValueScaler GeometricScale
    {
        get
        {
            int source = TriggerDirectionNames.GetMainSource(this);
            if (source < 0 || source >= this.deviceModel.NumChannels)
            {
                return new ScalingFactor(1f);
            }
            return this.deviceModel.ChannelConfig(source).Probe.ScalingForCurrentLegacySetting;
        }
    }
}
