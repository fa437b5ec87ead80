namespace Velbebex.Common.Dal
{
    using System.Collections.Generic;
    using Velbebex.Common.Dal.Settings;

    /// <summary>
    /// Resolves a trigger source into the channels it uses and the ways each can be met.
    /// An expression lists channel numbers joined by "|" (any) or "&amp;" (all).
    /// </summary>
    internal static class SourceResolver
    {
        /// <summary>
        /// One row per way of meeting the source; each row holds one entry per source channel.
        /// </summary>
        public static SourceLutEntry[][] bnn(TriggerSource source, IDeviceModel deviceModel)
        {
            int numSources = deviceModel.NumChannels;
            List<int> channels = Channels(source);
            bool all = source.Expression != null && source.Expression.Contains("&");
            List<SourceLutEntry[]> rows = new List<SourceLutEntry[]>();
            if (all)
            {
                rows.Add(Row(numSources, channels));
            }
            else
            {
                foreach (int channel in channels)
                {
                    rows.Add(Row(numSources, new List<int> { channel }));
                }
            }
            return rows.ToArray();
        }

        private static SourceLutEntry[] Row(int numSources, List<int> channels)
        {
            SourceLutEntry[] row = new SourceLutEntry[numSources];
            for (int i = 0; i < numSources; i++)
            {
                row[i] = new SourceLutEntry(i, channels.Contains(i));
            }
            return row;
        }

        public static IEnumerable<TriggerChannel> a(TriggerSource source, IDeviceModel deviceModel)
        {
            foreach (int channel in Channels(source))
            {
                yield return new TriggerChannel(TriggerChannelType.Input, channel);
            }
        }

        private static List<int> Channels(TriggerSource source)
        {
            List<int> channels = new List<int>();
            if (source == null || !source.IsEnabled)
            {
                return channels;
            }
            if (source.IsSingleChannel)
            {
                channels.Add(source.Channel);
                return channels;
            }
            foreach (string part in source.Expression.Split('|', '&'))
            {
                int channel;
                if (int.TryParse(part.Trim(), out channel) && !channels.Contains(channel))
                {
                    channels.Add(channel);
                }
            }
            return channels;
        }
    }

    /// <summary>
    /// The device has no pulse width qualifier.
    /// </summary>
    public class PulseQualifierUnavailableException : System.InvalidOperationException
    {
        public PulseQualifierUnavailableException()
            : base("The device has no pulse width qualifier.")
        {
        }
    }
}
