/// <summary>
/// Pairs a scaled range with its input range, both given as ChannelConfig.
/// </summary>
internal interface IRangeMapping
{
    ChannelConfig ScaledRange {
        get;
    }

    ChannelConfig InputRange {
        get;
    }

}
