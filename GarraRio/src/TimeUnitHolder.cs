/*
 * Holds a time value as a long together with the IFeatureValue time unit it is counted in, both
 * set only by the constructor.
 */
using Velbebex.Common.DalDefinitions;

internal partial class TimeUnitHolder
{
    private struct TimeStamp
    {
        long _time;
        IFeatureValue.TimeUnits _units;

        public TimeStamp(long time, IFeatureValue.TimeUnits units)
        {
            _time = time;
            _units = units;
        }
    }
}
