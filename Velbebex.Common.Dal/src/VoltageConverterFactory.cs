/// <summary>
/// Builds voltage converters either from an input range with ADC count limits or from a channel
/// config.
/// </summary>
public static class VoltageConverterFactory
{
    public static IVoltageConverter CreateConverter(ChannelConfig inputRange, int minAdcCounts, int maxAdcCounts)
    {
        return new AdcVoltageConverter(inputRange, minAdcCounts, maxAdcCounts);
    }

    public static IVoltageConverter CreateConverter(IChannelConfig channelConfig, bool flag)
    {
        // A channel that uses a divisor gets a DivisorConverter; any other channel gets an
        // AdcVoltageConverter, with flag passed through.
        if (channelConfig.UseDivisor)
        {
            return new DivisorConverter(channelConfig);
        }
        return new AdcVoltageConverter(channelConfig, flag);
    }
}
