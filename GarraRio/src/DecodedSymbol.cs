/*
 * Holds one decoded symbol: its character, a voltage, the start and end times of its bit, and a
 * SerialStartStopIndicator. Every field but the indicator is readonly and fixed by a constructor;
 * the indicator alone can be changed later through its setter.
 */
using Velbebex.GarraRio.SerialDecoding;
using System.Windows.Forms;

internal class DecodedSymbol
{
    #region Private member variables
    private readonly char _signalCharacter;
    private readonly float _voltage;
    private readonly float _bitStartTime;
    private readonly float _bitEndTime;
    private SerialStartStopIndicator _startStopIndicator;
    #endregion Private member variables
    #region Public Properties
    public char SignalCharacter
    {
        get { return _signalCharacter; }
    }
    public float Voltage
    {
        get { return _voltage; }
    }
    public float BitStartTime
    {
        get { return _bitStartTime; }
    }
    public float BitEndTime
    {
        get { return _bitEndTime; }
    }
    public SerialStartStopIndicator Indicator
    {
        get { return _startStopIndicator; }
        set { _startStopIndicator = value; }
    }
    #endregion Public Properties

    #region Constructors
    /// <summary>
    /// Arguments come as value, start time, end time, voltage, so callers must not swap end time
    /// and voltage, two floats the compiler cannot tell apart.
    /// </summary>
    internal DecodedSymbol(char value, float bitStartTime, float bitEndTime, float voltage, SerialStartStopIndicator  indicator)
    {
        _signalCharacter = value;
        _bitStartTime = bitStartTime;
        _voltage = voltage;
        _bitEndTime = bitEndTime;
        _startStopIndicator = indicator;
    }
    /// <summary>
    /// Overload for symbols with no start/stop mark; it stores SerialStartStopIndicator.None as the
    /// indicator.
    /// </summary>
    internal DecodedSymbol(char value, float bitStartTime, float bitEndTime, float voltage)
    {
        _signalCharacter = value;
        _bitStartTime = bitStartTime;
        _bitEndTime = bitEndTime;
        _voltage = voltage;
        _startStopIndicator = SerialStartStopIndicator.None;
    }
    #endregion Constructors
}
