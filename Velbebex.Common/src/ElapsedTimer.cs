/// <summary>
/// Measures time from the last Restart in counter ticks divided by a frequency read once. Before
/// any Restart, the start value is zero.
/// </summary>
public class ElapsedTimer
{
    private static readonly long m_sysFrequency;
    private long m_startTimeSlice;

    // Grab the system frequency one time
    static ElapsedTimer ()
    {
        GdiNative.Frequency ( ref m_sysFrequency );
    }

    // Grabs the actual reference timer for high resolution time
    private static long TimeSlice ()
    {
        long systemTime = 0;
        GdiNative.Time ( ref systemTime );
        return systemTime;
    }

    // Grabs the time at this moment
    public void Restart ()
    {
        m_startTimeSlice = ElapsedTimer.TimeSlice ();
    }

    private long TimeSlicesSinceZero ()
    {
        long difference = ElapsedTimer.TimeSlice () - m_startTimeSlice;
        return difference;
    }

    public double GetTimeInMilliseconds ()
    {
        return ( ( 1000 * TimeSlicesSinceZero () ) / ( (double)m_sysFrequency ) );
    }

    public long GetElapsedMilliseconds ()
    {
        // Integer division truncates. Example: 1500 ticks at a frequency of 1000 gives 1500 ms.
        return ( 1000 * TimeSlicesSinceZero () ) / m_sysFrequency;
    }

    // Tell us, please, if the time is really gone
    public bool HasElapsed ( long milliseconds )
    {
        // Converts the milliseconds to ticks so the comparison avoids division. A very large
        // argument can overflow the multiplication.
        long elapsedMilliseconds = ( milliseconds * m_sysFrequency ) / 1000;
        return ( TimeSlicesSinceZero () >= elapsedMilliseconds );
    }
}
