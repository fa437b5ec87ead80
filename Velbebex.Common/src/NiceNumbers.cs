using System;

/// <summary>
/// Contains rounding functions.
/// </summary>
public static class NiceNumbers {
    /// <summary>
    /// Rounds the specified value up to the nearest round number.
    /// </summary>
    /// <param name="rangeUpper">The range upper.</param>
    /// <param name="value">The value.</param>
    /// <param name="floatTolerance">Floating point tolerance.</param>
    /// <returns>A rounded up value.</returns>
    public static float NiceCeiling(float value, float rangeUpper, float floatTolerance) {
        // Just under floatTolerance, by one float epsilon step relative to it.
        float toleranceValue = floatTolerance - (1.1920929E-07f) * floatTolerance;

        if (value < 0.0f) {
            // Get the return value and negate it.
            float retVal = -NiceNumbers.NiceFloor(-value, -rangeUpper, floatTolerance);
            return retVal;
        }
        else {
            if (value <= toleranceValue && rangeUpper >= floatTolerance && value != floatTolerance) {
                value = floatTolerance * 0.999999f;
            }

            // Get the power of 10.
            float power10 = (float) Math.Pow(10, Math.Floor(Math.Log10(value)));

            // Verify the scale to ensure rounding works.
            if (power10 == 0.0f) {
                // Will never round properly.
                return 0.0f;
            }

            // A value just under a power of ten moves up a decade. For example, 9.9999 becomes 10
            // rather than staying on a step of 1.
            if (FloatComparer.AreEqual(power10 * 10, value)) {
                power10 *= 10;
            }

            // Round up to a multiple of the power of 10.
            float scaled = ((float) Math.Ceiling(value / power10)) * power10;
            // A value that is already round still moves up a step. For example, 20 becomes 30, so
            // the limit always sits beyond the data.
            if (FloatComparer.AreEqual(scaled, value)) {
                scaled += power10;
            }

            // Round the value - computers will struggle doing this.
            int decimals = (int) Math.Round(Math.Max(0, -Math.Log10(power10)), MidpointRounding.AwayFromZero);
            scaled = (float) Math.Round(scaled, decimals, MidpointRounding.AwayFromZero);

            // Limit the result to the range.
            return (float) Math.Min(scaled, rangeUpper);
        }
    }

    /// <summary>
    /// Rounds the specified value down to the nearest round number.
    /// </summary>
    /// <param name="rangeLower">The range lower.</param>
    /// <param name="value">The value.</param>
    /// <param name="floatTolerance">Floating tolerance.</param>
    /// <returns>A rounded down value.</returns>
    public static float NiceFloor(float value, float rangeLower, float floatTolerance) {
        float toleranceValue = floatTolerance + (1.1920929E-07f) * floatTolerance;

        if (value <= 0.0f) {
            // Get the return value and negate it.
            float retVal = -NiceNumbers.NiceCeiling(-value, -rangeLower, floatTolerance);
            return retVal;
        }
        else {
            // Small positive values snap to zero when the range allows zero.
            if (value <= toleranceValue && rangeLower <= 0.0f) {
                return 0.0f;
            }

            // Get the power of 10.
            float power10 = (float) Math.Pow(10, Math.Floor(Math.Log10(value)));

            // Verify the scale to ensure rounding works.
            if (power10 == 0.0f) {
                // Will never round properly.
                return 0.0f;
            }

            if (FloatComparer.AreEqual(power10, value)) {
                power10 /= 10.0f;
            }

            // Round down to a multiple of the power of 10.
            float scaled = (float) (Math.Floor(value / power10) * power10);
            // A value that is already round moves down a step. For example, 20 becomes 10.
            if (FloatComparer.AreEqual(scaled, value)) {
                scaled -= power10;
            }

            // Round the value - computers will struggle doing this.
            int decimals = (int) Math.Round(Math.Max(0, -Math.Log10(power10)), MidpointRounding.AwayFromZero);
            scaled = (float) Math.Round(scaled, decimals, MidpointRounding.AwayFromZero);

            // If the value is very small, collapse to zero.
            if (scaled > 0 && scaled <= toleranceValue) {
                scaled = 0.0f;
            }

            // Limit the result to the range.
            return (float) Math.Max(scaled, rangeLower);
        }
    }
}
