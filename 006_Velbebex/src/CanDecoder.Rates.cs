using System.Collections.Generic;

/// <summary>
/// The CAN decoder's thresholds and the bit rates it suggests.
/// </summary>
partial class CanDecoder
{
    public CanDecoder()
    {
        __FilterFields = new List<string> { "Interframe" };
    }

    private void FindDataRates()
    {
        __HysteresisAbove = ThresholdHigh;
        __HysteresisBelow = ThresholdLow;
        __AvailableDataRates = new List<float> { 10000, 20000, 33300, 50000, 83300, 100000, 125000, 250000, 500000, 800000, 1000000 };
    }
}
