/// <summary>
/// Holds the waveform's sample values.
/// </summary>
internal class SamplePoints
{
    //Data
    private float[] _dataPoints;
    #region Getters/Setters

    public float[] Voltages
    {
        get { return _dataPoints; }
        set { _dataPoints = value; }
    }
    #endregion

    /// <summary>
    /// Store the plotted waveform data
    /// </summary>
    /// <param name="voltages"></param>
    public SamplePoints(float[] voltages)
    {
        _dataPoints = voltages;
    }

    /// <summary>
    /// If sample values changes, we need to normalize the array to new sample size
    /// </summary>
    /// <param name="numSamples">new normalized size</param>
    public void Resize(int numSamples)
    {
        // Array.Resize keeps the existing values, zero-fills any growth, and creates a new array
        // when the size changes.
        System.Array.Resize(ref _dataPoints, numSamples);
    }
}
