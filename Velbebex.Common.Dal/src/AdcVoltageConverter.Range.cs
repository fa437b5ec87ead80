/*
 * Converts between ADC counts and volts with linear maps. A partial constructor derives a slope
 * and an offset from an input range and a count span. DivisorConverter divides counts by a fixed
 * per-channel divisor, and multiplies back with rounding and clamping.
 */
using System;

partial class AdcVoltageConverter {

    readonly float[] sensitivities;

    /// <summary>
    /// Maps minAdcCounts..maxAdcCounts linearly onto the input range.
    /// </summary>
    public AdcVoltageConverter( ChannelConfig inputRange, int minAdcCounts, int maxAdcCounts ) {
        fullScale = inputRange;
        adcRange = new ValueRange<int> ( minAdcCounts, maxAdcCounts );
        // Volts per count: −5..5 V over −32512..32512 counts gives 10/65024 V per count.
        sensitivity = ( inputRange.Max.Value - (double)inputRange.Min.Value ) / ( maxAdcCounts - (double)minAdcCounts );
        // The volts at count zero, chosen so minAdcCounts maps to Min: −5 + 32512 × 10/65024 = 0
        // V.
        analogOffset = inputRange.Min.Value - minAdcCounts * sensitivity;
    }
}

/// <summary>
/// For channels whose counts become volts by dividing by the channel's divisor.
/// </summary>
class DivisorConverter : IVoltageConverter {

    readonly float divisor;

    public DivisorConverter( IChannelConfig channelConfig ) {
        divisor = channelConfig.Divisor;
    }

    public void ToVolts( short[] adcCounts, float[] voltages, int length ) {
        for ( int ix = 0; ix < length; ++ix ) {
            voltages[ix] = ToVolts ( adcCounts[ix] );
        }
    }

    public float ToVolts( int adcCount ) {
        return adcCount / divisor;
    }

    public int ToAdcCounts( float volts ) {
        // Rounds to the nearest count: 1.234 V with divisor 100 gives 123.
        return (int)Math.Round ( volts * divisor );
    }

    public void ToAdcCounts( float[] voltages, short[] adcCounts, int length, int maximum, int minimum ) {
        for ( int ix = 0; ix < length; ++ix ) {
            // Each result is held within minimum..maximum before the cast to short; maximum comes
            // before minimum in the parameters.
            adcCounts[ix] = (short)Math.Max ( minimum, Math.Min ( maximum, ToAdcCounts ( voltages[ix] ) ) );
        }
    }
}
