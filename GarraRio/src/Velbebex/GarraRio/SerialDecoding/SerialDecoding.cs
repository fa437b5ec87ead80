/*
 * Option and status enums for serial decoding: bit order, I2C addressing, LIN checksum and idle
 * level, SPI edges, UART idle level and parity, start and stop markers, packet validity, and
 * processing errors.
 */
namespace Velbebex.GarraRio.SerialDecoding
{
    internal enum AutoDetectionMessageType
    {
        None,
        Information,
        Warning
    }

    internal enum SerialBitOrdering
    {
        LSB,
        MSB,
        /// <summary>
        /// None follows LSB and MSB, so it is 2 rather than the default 0.
        /// </summary>
        None
    }

    public enum SerialDataProcessingError
    {
        None,
        DisplayRestarted,
        InternalError,
        NotEnoughData
    }

    internal enum SerialI2CAddressingType
    {
        BitAddress7,
        BitAddress8
    }

    internal enum SerialLINChecksum
    {
        Classic,
        Enhanced
    }

    internal enum SerialLINIdleState
    {
        LowerVoltage,
        HigherVoltage
    }

    /// <summary>
    /// Invalid is 0, so an unset validity reads as Invalid.
    /// </summary>
    internal enum SerialPacketValidity
    {
        Invalid,
        Success,
        Error,
        PossibleError,
        UnknownCAN
    }

    internal enum SerialSPIChipSelActiveEdge
    {
        ActiveLow,
        ActiveHigh
    }

    internal enum SerialSPISamplingEdge
    {
        RisingEdge,
        FallingEdge
    }

    internal enum SerialStartStopIndicator
    {
        None,
        StartBit,
        StopBit
    }

    /// <summary>
    /// Unlike the LIN idle enum, this one adds None as a third value.
    /// </summary>
    internal enum SerialUARTIdleState
    {
        LowerVoltage,
        HigherVoltage,
        None
    }

    internal enum SerialUARTParityDefinition
    {
        None,
        EvenParity,
        OddParity,
        MarkParity,
        SpaceParity,
        /// <summary>
        /// Undefined comes after the four parity kinds and None.
        /// </summary>
        Undefined
    }

    internal enum SignalEdge
    {
        None,
        Rising,
        Falling
    }
}
