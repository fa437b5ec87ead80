/// <summary>
/// What a data request asks the device for.
/// </summary>
public enum DataRequestType
{
    Block,
    Streaming
}

/// <summary>
/// How a device's signal generator is driven.
/// </summary>
public enum SiggenStyle
{
    None,
    BuiltIn,
    Arbitrary
}

public enum DriverThresholdDirection
{
    Rising,
    Falling
}

public enum DriverWaveType
{
    Sine,
    Square,
    Triangle,
    RampUp,
    RampDown,
    DcVoltage
}
