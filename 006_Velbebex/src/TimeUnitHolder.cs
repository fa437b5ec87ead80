internal partial class TimeUnitHolder
{
    /// <summary>
    /// Pairs a raw time count with the unit it is measured in.
    /// </summary>
    private struct TimeStamp
    {
        long _time;
        TimeUnit _units;

        public TimeStamp(long time, TimeUnit units)
        {
            _time = time;
            _units = units;
        }
    }
}
