using static Velbebex.Common.DalDefinitions.IFeatureValue;

internal partial class UnitsTable
{
    /// <summary>
    /// Pairs a time with the units it was given in.
    /// </summary>
    private partial struct TimeAndUnits
    {
        private readonly long time;
        private readonly TimeUnits units;

        /// <summary>
        /// Creates a new pairing of a time and its units.
        /// </summary>
        /// <param name="time">The time.</param>
        /// <param name="units">The original units.</param>
        public TimeAndUnits(long time, TimeUnits units)
        {
            // The time is kept as given and is only meaningful together with its units.
            this.time = time;
            this.units = units;
        }
    }
}
