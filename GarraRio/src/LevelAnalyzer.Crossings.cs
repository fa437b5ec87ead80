using System.Collections.Generic;

internal partial class LevelAnalyzer
{
    /// <summary>
    /// Finds where the samples cross the mid level, with a hysteresis band of hysteresisPercent of
    /// the standard deviation either side of it. startsHigh tells that the first crossing rises,
    /// so the segment after it is high.
    /// </summary>
    internal static void FindCrossings(int hysteresisPercent, float midLevel, float stdDev, NumberArray samples, out List<int> crossings, out bool startsHigh)
    {
        float band = stdDev * hysteresisPercent / 100f;
        float[] values = samples.GetValues;
        crossings = new List<int>();
        startsHigh = false;
        // 1 above the band, -1 below it, 0 not yet known
        int state = 0;
        for (int i = 0; i < values.Length; i++)
        {
            int side = values[i] > midLevel + band ? 1 : values[i] < midLevel - band ? -1 : 0;
            if (side == 0 || side == state)
                continue;
            if (state != 0)
            {
                if (crossings.Count == 0)
                    startsHigh = side > 0;
                crossings.Add(i);
            }
            state = side;
        }
    }
}
