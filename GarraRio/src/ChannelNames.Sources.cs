using Velbebex.Common.Dal;

static partial class ChannelNames
{
    /// <summary>
    /// The name of a trigger source: a channel's letter, or the logic analyser's label.
    /// </summary>
    public static string GetSourceName(int source, IDeviceModel model)
    {
        if (model.TriggerConfig.NumLogicAnalyserSources > 0 && source == model.TriggerConfig.GetLogicAnalyserSourceIndex())
        {
            return Velbebex.GarraRio.Properties.Resources.LogicSourceLabel();
        }
        return source < channelIds.Length ? channelIds[source] : FormatChannelTitle(source);
    }
}
