/*
 * Immutable pair of ChannelConfig values with value equality, so two infos built from equal ranges
 * compare and hash alike and can serve as keys.
 */
namespace Velbebex.Common.DalDefinitions
{
    /// <summary>
    /// A probe range: the scaled range shown to the user and the device input range it uses.
    /// </summary>
    public class ProbeRangeInfo
    {
        private readonly ChannelConfig inputRange;
        private readonly ChannelConfig scaledRange;

        public ProbeRangeInfo(ChannelConfig inputRange, ChannelConfig scaledRange)
        {
            this.inputRange = inputRange;
            this.scaledRange = scaledRange;
        }

        public ChannelConfig InputRange
        {
            get { return inputRange; }
        }

        public ChannelConfig ScaledRange
        {
            get { return scaledRange; }
        }

        public override bool Equals(object obj)
        {
            ProbeRangeInfo other = obj as ProbeRangeInfo;
            // The static Equals tolerates nulls, so two null ranges match; otherwise the result
            // depends on ChannelConfig.Equals.
            return other != null && Equals(other.inputRange, inputRange) && Equals(other.scaledRange, scaledRange);
        }

        public override int GetHashCode()
        {
            // A null range hashes as 0. Because XOR is symmetric, swapping the two ranges gives
            // the same hash, but Equals still tells the two apart.
            return (inputRange == null ? 0 : inputRange.GetHashCode()) ^ (scaledRange == null ? 0 : scaledRange.GetHashCode());
        }

        public override string ToString()
        {
            // Shows only the scaled range, so infos that differ only in input range print alike.
            return scaledRange.ToString();
        }
    }
}
