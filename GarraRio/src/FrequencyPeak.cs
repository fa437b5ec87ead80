/// <summary>
/// Stores a read-only frequency and relative magnitude for one peak, plus an Enabled flag that the
/// constructor sets to false.
/// </summary>
class FrequencyPeak
{
    private float frequency;
    private int relativeMagnitude;
    private bool enabled;

    public float Frequency { get { return frequency; } }

    public int RelativeMagnitude { get { return relativeMagnitude; } }

    public bool Enabled
    {
        get { return enabled; }
        set { enabled = value; }
    }
    public FrequencyPeak(float frequency, int relativeMagnitude)
    {
        this.frequency = frequency;
        this.relativeMagnitude = relativeMagnitude;
        this.enabled = false;
    }
}
