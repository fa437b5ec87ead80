/*
 * Turns a protocol name into a decoder and a matching settings object. GetProtocolNames joins the
 * names that the five decoder classes report. CreateDecoder and CreateSettings map fixed strings
 * by switch, so only a name equal to one of those case labels (ordinal, case-sensitive) yields
 * anything. Every call builds new objects, and nothing is cached between calls.
 */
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
        // Names follow the order of these calls, CAN first and LIN last; duplicates across
        // decoders are kept.
        names.AddRange(CanDecoder.GetProtocolNames());
        names.AddRange(UartPacketDecoder.GetSupportedProtocols());
        names.AddRange(SpiDecoder.GetProtocolNames());
        names.AddRange(I2cDecoder.GetProtocolNames());
        names.AddRange(LinDecoder.GetProtocolNames());
        return names;
    }

    /// <summary>
    /// A new decoder for the protocol, or null for an unknown one.
    /// </summary>
    public static PacketDecoderBase CreateDecoder(string protocol)
    {
        PacketDecoderBase decoder = null;
        switch (protocol)
        {
            // Both CAN names give the same decoder type, built with no argument; only the settings
            // keep which name was chosen.
            case "CAN High":
            case "CAN Low":
                decoder = new CanDecoder();
                break;
            case "RS232/UART":
                decoder = new UartPacketDecoder();
                break;
            case "SPI":
                decoder = new SpiDecoder();
                break;
            case "I2C":
            case "I2C Data":
                decoder = new I2cDecoder();
                break;
            case "LIN":
                decoder = new LinDecoder();
                break;
        }
        // Null when no label matched, a null protocol included.
        return decoder;
    }

    public static DecoderSettingsBase CreateSettings(string protocol, Channel2 channel, ChannelStore store)
    {
        DecoderSettingsBase settings = null;
        switch (protocol)
        {
            case "CAN High":
            case "CAN Low":
                settings = new SimpleSerialDecoderSettings(protocol, channel, store);
                break;
            case "RS232/UART":
                settings = new UartDecoderSettings(protocol, channel, store);
                break;
            case "SPI":
                settings = new SpiDecoderSettings(protocol, channel, store);
                break;
            case "I2C":
            case "I2C Data":
                // Either I2C name builds its settings under "I2C Data".
                settings = new I2cDecoderSettings("I2C Data", channel, store);
                break;
            case "LIN":
                settings = new LinDecoderChannel(protocol, channel, store);
                break;
        }
        return settings;
    }
}
