/*
 * Holds a probe's scaled ranges as a list of entries; each entry becomes a ProbeRangeInfo by
 * picking a device input range wide enough to carry it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Velbebex.Common.DalDefinitions
{
    /// <summary>
    /// A probe's table of scaled ranges.
    /// </summary>
    public class ProbeTranslation : List<ProbeTranslation.Entry>
    {
        public class Entry
        {
            private readonly float scaledMin;
            private readonly float scaledMax;

            public Entry(float scaledMin, float scaledMax)
            {
                this.scaledMin = scaledMin;
                this.scaledMax = scaledMax;
            }

            public float ScaledMin
            {
                get { return scaledMin; }
            }

            public float ScaledMax
            {
                get { return scaledMax; }
            }

            /// <summary>
            /// Pairs this scaled range with the smallest of the input ranges that holds it.
            /// </summary>
            public ProbeRangeInfo CreateRange(ReadOnlyCollection<ChannelConfig> inputRanges)
            {
                ChannelConfig best = null;
                foreach (ChannelConfig range in inputRanges)
                {
                    // Keeps a range only if it covers both ends, then prefers the smaller Max. For
                    // scaled -3..3 with inputs ±2, ±5 and ±10, ±2 fails and ±5 beats ±10.
                    if (range.Max.Value >= scaledMax && range.Min.Value <= scaledMin && (best == null || range.Max.Value < best.Max.Value))
                    {
                        best = range;
                    }
                }
                // When nothing covers the scaled range, the last input range is used. That is the
                // widest only if the collection is ordered by size.
                if (best == null && inputRanges.Count > 0)
                {
                    best = inputRanges[inputRanges.Count - 1];
                }
                // With an empty collection, best stays null and the info carries a null input
                // range.
                return new ProbeRangeInfo(best, new ChannelConfig(scaledMin, scaledMax));
            }
        }
    }
}
