using System.Collections.Generic;
using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// Maps a protocol name to its decoder and its settings.
/// </summary>
internal static class DecoderFactory
{
    public static List<string> GetProtocolNames()
    {
        List<string> names = new List<string>();
        names.AddRange(I2cDecoder.GetProtocolNames());
        names.AddRange(CanDecoder.GetProtocolNames());
        names.AddRange(UartPacketDecoder.GetSupportedProtocols());
        names.AddRange(SpiDecoder.GetProtocolNames());
        names.AddRange(LinDecoder.GetProtocolNames());
        return names;
    }

    /// <summary>
    /// A new decoder for the protocol, or null for an unknown one.
    /// </summary>
    public static PacketDecoderBase CreateDecoder(string protocol)
    {
        switch (protocol)
        {
            case "I2C":
            case "I2C Data":
                return new I2cDecoder();
            case "CAN High":
            case "CAN Low":
                return new CanDecoder();
            case "RS232/UART":
                return new UartPacketDecoder();
            case "SPI":
                return new SpiDecoder();
            case "LIN":
                return new LinDecoder();
            default:
                return null;
        }
    }

    public static DecoderSettingsBase CreateSettings(string protocol, Channel2 channel, ChannelStore store)
    {
        switch (protocol)
        {
            case "I2C":
            case "I2C Data":
                return new I2cDecoderSettings("I2C Data", channel, store);
            case "CAN High":
            case "CAN Low":
                return new SimpleSerialDecoderSettings(protocol, channel, store);
            case "RS232/UART":
                return new UartDecoderSettings(protocol, channel, store);
            case "SPI":
                return new SpiDecoderSettings(protocol, channel, store);
            case "LIN":
                return new LinDecoderChannel(protocol, channel, store);
            default:
                return null;
        }
    }
}
