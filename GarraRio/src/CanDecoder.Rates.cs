using System.Collections.Generic;

/// <summary>
/// The CAN decoder's thresholds and the bit rates it suggests.
/// </summary>
partial class CanDecoder
{
    /// <summary>The standard CAN bit rates, suggested to the settings and offered by their screen.</summary>
    internal static readonly float[] StandardBitRates = { 10000, 20000, 33300, 50000, 83300, 100000, 125000, 250000, 500000, 800000, 1000000 };

    public CanDecoder()
    {
        __FilterFields = new List<string> { "Interframe" };
    }

    private void FindDataRates()
    {
        __HysteresisAbove = ThresholdHigh;
        __HysteresisBelow = ThresholdLow;
        __AvailableDataRates = new List<float>(StandardBitRates);
    }
}
