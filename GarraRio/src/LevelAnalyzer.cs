/*
 * Estimates a signal's switching threshold in two passes. The coarse pass histograms the samples
 * floored to whole units and takes the midpoint of the busiest bins. The fine pass splits the
 * samples at crossings of that preliminary level and takes the most frequent 0.1-unit value of the
 * high and of the low segments. EstimateMidLevel and EstimateLevelPair run the same pipeline; the
 * second also returns the low level. When a later step finds nothing, the estimate from the
 * earlier step stands.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Estimates logic levels and thresholds from captured samples.
/// </summary>
internal partial class LevelAnalyzer
{
    #region Methods

    /// <summary>
    /// Estimates the level half way between the low and the high state of a signal.
    /// </summary>
    /// <param name="result">The channel samples.</param>
    /// <param name="midLevel">The estimated level, float.MaxValue if none was found.</param>
    public unsafe void EstimateMidLevel(ChannelResult result, out float midLevel)
    {
        // midLevel keeps float.MaxValue for a null or empty input.
        midLevel = float.MaxValue;
        if (result == null || result.Samples == null || result.Samples.Length == 0)
            return;

        Dictionary<float, float> histogram = new Dictionary<float, float>();
        float[] floored = new float[result.Samples.Length];
        // Flooring puts every sample into a one-unit bin, e.g. 3.7 and 3.2 both count toward bin
        // 3.
        ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsFloor_32f(result.Samples.GetValues, floored, result.Samples.Length));

        foreach (float value in floored)
        {
            // Counts are kept as float so the array copied out below can go to the 32-bit float
            // max routine.
            if (!histogram.ContainsKey(value))
                histogram.Add(value, 1f);
            else
                histogram[value] = histogram[value] + 1f;
        }

        if (histogram.Count <= 0)
            return;

        float[] counts = new float[histogram.Count];
        histogram.Values.CopyTo(counts, 0);

        float maxCount;
        fixed (float* countsPtr = counts)
        {
            ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsMax_32f(countsPtr, counts.Length, &maxCount));
        }

        List<float> commonLevels = new List<float>();
        foreach (KeyValuePair<float, float> entry in histogram)
        {
            // A bin is common when its count is more than a twentieth of the busiest bin's. With a
            // maximum of 1000, a bin of 60 (ratio 16.7) is kept and a bin of 40 (ratio 25) is
            // dropped. The busiest bin always passes, with ratio 1.
            if (maxCount / entry.Value < 20f)
                commonLevels.Add(entry.Key);
        }

        if (commonLevels.Count <= 0)
            return;

        float lowest, highest, sampleMax, sampleMin;
        fixed (float* levelsPtr = commonLevels.ToArray())
        {
            ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsMinMax_32f(levelsPtr, commonLevels.Count, &lowest, &highest));
            // Example: samples 0.1, 0.2, 3.2, 3.3 floor to bins 0 and 3 with equal counts. That
            // gives 1.5, which lies inside the sample range 0.1 to 3.3 and is kept.
            midLevel = (lowest + highest) / 2f;

            fixed (float* samplesPtr = result.Samples.GetValues)
            {
                ipp.sp.Velbebex_ippsMax_32f(samplesPtr, result.Samples.Length, &sampleMax);
            }
            fixed (float* samplesPtr = result.Samples.GetValues)
            {
                ipp.sp.Velbebex_ippsMin_32f(samplesPtr, result.Samples.Length, &sampleMin);
            }

            // A bin midpoint on or outside the sample range cannot split two states. For example,
            // a single common bin 0 for samples 0.2 to 0.8 gives 0, which is at or below
            // sampleMin, so the range midpoint 0.5 replaces it.
            if (midLevel <= sampleMin || midLevel >= sampleMax)
                midLevel = (sampleMax + sampleMin) / 2f;

            // For these three bin spans the range midpoint is used even when the bin midpoint lies
            // inside the range. For example, bins 0 and 1 for samples 0.1 to 1.9 give 0.5 from the
            // bins but 1.0 from the range.
            if (lowest == -1f && highest == 1f || (lowest == 0f && highest == 1f || lowest == -1f && highest == 0f))
                midLevel = (sampleMax + sampleMin) / 2f;
        }

        if (midLevel == float.MaxValue)
            return;

        float stdDev;
        fixed (float* samplesPtr = result.Samples.GetValues)
        {
            // The standard deviation of the raw samples goes to FindCrossings together with the
            // preliminary level and the value 20. FindCrossings returns the edge indices and
            // whether the signal starts high.
            ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsStdDev_32f(samplesPtr, result.Samples.Length, &stdDev, ipp.IppHintAlgorithm.ippAlgHintFast));
        }

        List<int> crossings;
        bool startsHigh;
        FindCrossings(20, midLevel, stdDev, result.Samples, out crossings, out startsHigh);
        // Without crossings the preliminary histogram level is the result.
        if (crossings.Count == 0)
            return;

        float highLevel = FindHighLevel(result.Samples.GetValues, crossings, startsHigh);
        // Without a high level the low level is not looked up.
        if (highLevel == float.MaxValue)
            return;

        float lowLevel = FindLowLevel(result.Samples.GetValues, crossings, startsHigh);
        // Example: a high mode of 3.3 and a low mode of 0.1 refine the level to 1.7.
        if (lowLevel != float.MaxValue)
            midLevel = (highLevel + lowLevel) / 2f;
    }

    /// <summary>
    /// Estimates a signal level together with the level half way between the states.
    /// </summary>
    /// <param name="result">The channel samples.</param>
    /// <param name="level">The estimated low level, float.MaxValue if none was found.</param>
    /// <param name="midLevel">The estimated mid level, float.MaxValue if none was found.</param>
    public unsafe void EstimateLevelPair(ChannelResult result, out float level, out float midLevel)
    {
        // Same pipeline as EstimateMidLevel; only where it differs is noted below.
        level = float.MaxValue;
        midLevel = float.MaxValue;
        if (result == null || result.Samples == null || result.Samples.Length == 0)
            return;

        float stdDev;
        Dictionary<float, float> histogram = new Dictionary<float, float>();
        float[] floored = new float[result.Samples.Length];
        ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsFloor_32f(result.Samples.GetValues, floored, result.Samples.Length));

        foreach (float value in floored)
        {
            if (!histogram.ContainsKey(value))
                histogram.Add(value, 1f);
            else
                histogram[value] = histogram[value] + 1f;
        }

        if (histogram.Count <= 0)
            return;

        float[] counts = new float[histogram.Count];
        histogram.Values.CopyTo(counts, 0);

        float maxCount;
        fixed (float* countsPtr = counts)
        {
            ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsMax_32f(countsPtr, counts.Length, &maxCount));
        }

        List<float> commonLevels = new List<float>();
        foreach (KeyValuePair<float, float> entry in histogram)
        {
            if (maxCount / entry.Value < 20f)
                commonLevels.Add(entry.Key);
        }

        if (commonLevels.Count <= 0)
            return;

        float lowest, highest, sampleMax, sampleMin;
        fixed (float* levelsPtr = commonLevels.ToArray())
        {
            ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsMinMax_32f(levelsPtr, commonLevels.Count, &lowest, &highest));
            midLevel = (lowest + highest) / 2f;

            fixed (float* samplesPtr = result.Samples.GetValues)
            {
                ipp.sp.Velbebex_ippsMax_32f(samplesPtr, result.Samples.Length, &sampleMax);
            }
            fixed (float* samplesPtr = result.Samples.GetValues)
            {
                ipp.sp.Velbebex_ippsMin_32f(samplesPtr, result.Samples.Length, &sampleMin);
            }

            if (midLevel <= sampleMin || midLevel >= sampleMax)
                midLevel = (sampleMax + sampleMin) / 2f;

            if (lowest == -1f && highest == 1f || (lowest == 0f && highest == 1f || lowest == -1f && highest == 0f))
                midLevel = (sampleMax + sampleMin) / 2f;
        }

        if (midLevel == float.MaxValue)
            return;

        float deviation;
        fixed (float* samplesPtr = result.Samples.GetValues)
        {
            ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsStdDev_32f(samplesPtr, result.Samples.Length, &deviation, ipp.IppHintAlgorithm.ippAlgHintFast));
            stdDev = deviation;
        }

        List<int> crossings;
        bool startsHigh = false;
        FindCrossings(20, midLevel, stdDev, result.Samples, out crossings, out startsHigh);
        if (crossings.Count == 0)
            return;

        // The low level is stored before the high level is checked. If no high level is found,
        // level can hold a value while midLevel keeps the preliminary estimate.
        level = FindLowLevel(result.Samples.GetValues, crossings, startsHigh);

        float highLevel = FindHighLevel(result.Samples.GetValues, crossings, startsHigh);
        if (highLevel == float.MaxValue)
            return;

        // A missing low level leaves midLevel at the preliminary estimate and level at
        // float.MaxValue.
        if (level != float.MaxValue)
            midLevel = (highLevel + level) / 2f;
    }

    /// <summary>
    /// Finds the most frequent value within every other segment, starting with the first segment when the signal starts high.
    /// </summary>
    private static unsafe float FindHighLevel(float[] values, IList<int> edges, bool startsHigh)
    {
        float level = float.MaxValue;
        if (edges.Count <= 0)
            return level;

        Dictionary<float, float> histogram = new Dictionary<float, float>();
        int first = 0;
        // Starting at 0 reads segments 0, 2, 4 and so on; starting at 1 reads 1, 3, 5 and so on.
        if (!startsHigh)
            first++;

        // The cap of 10 allows at most six segments (indices 0 to 10) or five (1 to 9).
        for (int index = first; index <= 10; index += 2)
        {
            // Both bounding edges must exist. With a single edge no segment qualifies and the
            // result is float.MaxValue.
            if (index > edges.Count - 1 || index + 1 > edges.Count - 1)
                break;

            float[] segment = new float[edges[index + 1] - edges[index]];
            // The segment runs from edges[index] up to but excluding edges[index + 1]. Equal edges
            // give an empty segment that adds nothing.
            Array.Copy(values, edges[index], segment, 0, edges[index + 1] - edges[index]);
            foreach (float value in segment)
            {
                // Math.Round rounds half to even at one decimal, so these bins are 0.1 units wide,
                // far finer than the coarse pass.
                float rounded = (float)Math.Round(value, 1);
                if (!histogram.ContainsKey(rounded))
                    histogram.Add(rounded, 1f);
                else
                    histogram[rounded] = histogram[rounded] + 1f;
            }
        }

        if (histogram.Count <= 0)
            return level;

        float[] counts = new float[histogram.Count];
        histogram.Values.CopyTo(counts, 0);

        float maxCount;
        fixed (float* countsPtr = counts)
        {
            ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsMax_32f(countsPtr, counts.Length, &maxCount));
        }

        foreach (KeyValuePair<float, float> entry in histogram)
        {
            // When several values share the top count, the first one the dictionary enumeration
            // reaches is returned.
            if (entry.Value == maxCount)
            {
                level = entry.Key;
                break;
            }
        }

        return level;
    }

    /// <summary>
    /// Finds the most frequent value within every other segment, skipping the first segment when the signal starts high.
    /// </summary>
    private static unsafe float FindLowLevel(float[] values, IList<int> edges, bool startsHigh)
    {
        float level = float.MaxValue;
        if (edges.Count <= 0)
            return level;

        Dictionary<float, float> histogram = new Dictionary<float, float>();
        int first = 0;
        // This uses the opposite start from FindHighLevel. For one startsHigh value the two
        // methods therefore histogram disjoint, alternating segments.
        if (startsHigh)
            first++;

        for (int index = first; index <= 10; index += 2)
        {
            if (index > edges.Count - 1 || index + 1 > edges.Count - 1)
                break;

            float[] segment = new float[edges[index + 1] - edges[index]];
            Array.Copy(values, edges[index], segment, 0, edges[index + 1] - edges[index]);
            foreach (float value in segment)
            {
                float rounded = (float)Math.Round(value, 1);
                if (!histogram.ContainsKey(rounded))
                    histogram.Add(rounded, 1f);
                else
                    histogram[rounded] = histogram[rounded] + 1f;
            }
        }

        if (histogram.Count <= 0)
            return level;

        float[] counts = new float[histogram.Count];
        histogram.Values.CopyTo(counts, 0);

        float maxCount;
        fixed (float* countsPtr = counts)
        {
            ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsMax_32f(countsPtr, counts.Length, &maxCount));
        }

        foreach (KeyValuePair<float, float> entry in histogram)
        {
            if (entry.Value == maxCount)
            {
                level = entry.Key;
                break;
            }
        }

        return level;
    }

    /// <summary>
    /// Gets the least common multiple of all values.
    /// </summary>
    private static float LeastCommonMultiple(float[] values)
    {
        // An empty array yields float.MaxValue and a single value is returned as is.
        if (values.Length < 2)
        {
            if (values.Length > 0)
                return values[0];
            return float.MaxValue;
        }

        // The fold runs from the end: for {2, 3, 4} it takes lcm(4, 3) = 12, then lcm(12, 2) = 12.
        float multiple = LeastCommonMultiple(values[values.Length - 1], values[values.Length - 2]);
        for (int index = values.Length - 3; index >= 0; index--)
        {
            multiple = LeastCommonMultiple(multiple, values[index]);
        }
        return multiple;
    }

    /// <summary>
    /// Gets the least common multiple of two values.
    /// </summary>
    private static float LeastCommonMultiple(float first, float second)
    {
        float larger, smaller;
        if (first > second)
        {
            larger = first;
            smaller = second;
        }
        else
        {
            larger = second;
            smaller = first;
        }

        // This tries multiples of the larger value until one divides by the smaller. For 6 and 4:
        // 6 % 4 = 2, then 12 % 4 = 0, giving 12. For positive whole numbers it succeeds by
        // multiplier = smaller, since larger × smaller always divides by smaller.
        for (int multiplier = 1; multiplier <= smaller; multiplier++)
        {
            if (larger * multiplier % smaller == 0f)
                return multiplier * larger;
        }
        // This is reached when no multiplier up to smaller works. Examples are a smaller value
        // below 1, where the loop never runs, or 2.5 and 1.5, where 2.5 % 1.5 = 1 and the loop
        // ends.
        return smaller;
    }

    #endregion
}
