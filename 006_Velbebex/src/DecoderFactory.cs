using System.Collections.Generic;
using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// Maps a protocol name to its decoder and its settings. The protocols whose settings screens are
/// not yet in the build are added by DecoderFactory.Waiting.cs.
/// </summary>
internal static partial class DecoderFactory
{
    public static List<string> GetProtocolNames()
    {
        List<string> names = new List<string>();
        names.AddRange(CanDecoder.GetProtocolNames());
        names.AddRange(UartPacketDecoder.GetSupportedProtocols());
        names.AddRange(SpiDecoder.GetProtocolNames());
        AddWaitingProtocolNames(names);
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
            default:
                CreateWaitingDecoder(protocol, ref decoder);
                break;
        }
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
            default:
                CreateWaitingSettings(protocol, channel, store, ref settings);
                break;
        }
        return settings;
    }

    static partial void AddWaitingProtocolNames(List<string> names);

    static partial void CreateWaitingDecoder(string protocol, ref PacketDecoderBase decoder);

    static partial void CreateWaitingSettings(string protocol, Channel2 channel, ChannelStore store, ref DecoderSettingsBase settings);
}
