using System.Collections.Generic;
using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// The protocols of DecoderFactory whose settings screens wait (not-yet list).
/// </summary>
internal static partial class DecoderFactory
{
    static partial void AddWaitingProtocolNames(List<string> names)
    {
        names.AddRange(I2cDecoder.GetProtocolNames());
        names.AddRange(LinDecoder.GetProtocolNames());
    }

    static partial void CreateWaitingDecoder(string protocol, ref PacketDecoderBase decoder)
    {
        switch (protocol)
        {
            case "I2C":
            case "I2C Data":
                decoder = new I2cDecoder();
                break;
            case "LIN":
                decoder = new LinDecoder();
                break;
        }
    }

    static partial void CreateWaitingSettings(string protocol, Channel2 channel, ChannelStore store, ref DecoderSettingsBase settings)
    {
        switch (protocol)
        {
            case "I2C":
            case "I2C Data":
                settings = new I2cDecoderSettings("I2C Data", channel, store);
                break;
            case "LIN":
                settings = new LinDecoderChannel(protocol, channel, store);
                break;
        }
    }
}
