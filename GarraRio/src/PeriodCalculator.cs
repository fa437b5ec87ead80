/*
 * Finds the most frequent sample value, rounded to one decimal place, across alternating spans of
 * a float array bounded by pairs of indices, using the IPP vector maximum to find the top count.
 * GetLlValueFirst and GetLlValueSecond differ only in which span they start from for a given
 * onlyOdd, and both return float.MaxValue when no span holds a sample. The two GetGcd overloads
 * fold an array of floats into the smallest multiple that each value divides, for positive whole
 * values.
 */
using System;
using System.Collections.Generic;

internal class PeriodCalculator
{
    /// <summary>
    /// Returns the most frequent sample value, rounded to one decimal place,
    /// over alternate index ranges starting at the second range (or the first when onlyOdd is set)
    /// </summary>
    private static unsafe float GetLlValueFirst(float[] data, IList<int> xIndices, bool onlyOdd)
    {
        float value = float.MaxValue;

        if (xIndices.Count <= 0)
        {
            return value;
        }

        var dict = new Dictionary<float, float>();

        int incrementValue = 0;
        if (!onlyOdd)
        {
            incrementValue++;
        }
        // i steps by two and stops at 10, so at most six spans are read from 0 (pairs 0-1 up to
        // 10-11) and five from 1 (1-2 up to 9-10).
        for (int i = incrementValue; i <= 10; i += 2)
        {
            // Stops once the span's end index would fall past the list; with 5 indices starting at
            // 0, spans 0-1 and 2-3 are read and i=4 breaks.
            if (i > xIndices.Count-1 || (i + 1) > xIndices.Count-1)
            {
                break;
            }
            // Each span runs from xIndices[i] up to but not including xIndices[i+1], so the
            // indices must be non-decreasing and inside data.
            var dataPortion = new float[xIndices[i + 1] - xIndices[i]];
            Array.Copy(data, xIndices[i], dataPortion, 0, xIndices[i + 1] - xIndices[i]);

            foreach (float curItem in dataPortion)
            {
                var t = (float)curItem;
				// Rounding to one decimal makes 1.04 and 0.96 both count under the key 1.0.
				float tt = (float)Math.Round(t, 1);

                if (!dict.ContainsKey(tt))
                {
                    dict.Add(tt, 1);
                }
                else
                {
                    dict[tt] += 1;
                }
            }
        }

        if (dict.Count <= 0)
        {
            return value;
        }

        var ddd = new float[dict.Count];
        // The counts are copied into an array so the IPP routine can scan them through a pinned
        // pointer.
        dict.Values.CopyTo(ddd, 0);

        fixed (float* p = ddd)
		{
			float max;
			ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsMax_32f(p, ddd.Length, &max));

            // The first key found with the highest count is taken, so on a tie the dictionary's
            // enumeration order decides.
            foreach (var pair in dict)
            {
                if (pair.Value == max)
                {
                    value = pair.Key;
                    break;
                }
            }
        }

        return value;
    }

    /// <summary>
    /// Same histogram and selection as GetLlValueFirst, but onlyOdd set starts at the second span
    /// and cleared starts at the first.
    /// </summary>
    private static unsafe float GetLlValueSecond(float[] data, IList<int> xIndices, bool onlyOdd)
    {
        float value = float.MaxValue;

        if (xIndices.Count <= 0)
        {
            return value;
        }

        var dict = new Dictionary<float, float>();

        int incrementValue = 0;
        if (onlyOdd)
        {
            incrementValue++;
        }
        for (int i = incrementValue; i <= 10; i += 2)
        {
            if (i > xIndices.Count-1 || (i + 1) > xIndices.Count-1)
            {
                break;
            }
            var dataPortion = new float[xIndices[i + 1] - xIndices[i]];
            Array.Copy(data, xIndices[i], dataPortion, 0, xIndices[i + 1] - xIndices[i]);

            foreach (float curItem in dataPortion)
            {
                var t = (float)curItem;
				float tt = (float)Math.Round(t, 1);

                if (!dict.ContainsKey(tt))
                {
                    dict.Add(tt, 1);
                }
                else
                {
                    dict[tt] += 1;
                }
            }
        }

        if (dict.Count <= 0)
        {
            return value;
        }

        var ddd = new float[dict.Count];
        dict.Values.CopyTo(ddd, 0);

        fixed (float* p = ddd)
		{
			float max;
			ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsMax_32f(p, ddd.Length, &max));

            foreach (var pair in dict)
            {
                if (pair.Value == max)
                {
                    value = pair.Key;
                    break;
                }
            }
        }

        return value;
    }

    /// <summary>
    /// Fewer than two values return the single value, or float.MaxValue when empty; otherwise the
    /// pair overload folds from the last element back, e.g. [2, 3, 4] gives 12 from 4 and 3, and 12
    /// with 2 stays 12.
    /// </summary>
    private static float GetGcd(float[] array)
    {
        if (array.Length < 2)
            if (array.Length > 0)
                return array[0];
            else
                return float.MaxValue;

        var res = GetGcd(array[array.Length - 1], array[array.Length - 2]);

        for (int i = array.Length - 3; i >= 0; i--)
        {
            res = GetGcd(res, array[i]);
        }
        return res;
    }

    /// <summary>
    /// Returns the first multiple of the larger value, counting up from one times, that the smaller
    /// value divides exactly; for 4 and 6 it tries 6, then 12, and returns 12.
    /// </summary>
    private static float GetGcd(float a, float b)
    {
        float larger, smaller;

        if (a > b)
        {
            larger = a;
            smaller = b;
        }
        else
        {
            larger = b;
            smaller = a;
        }

        // The loop runs only while i is at most the smaller value, so a smaller value below 1
        // skips it and is returned as is.
        for (int i = 1; i <= smaller; i++)
        {
            if (larger*i%smaller == 0)
            {
                return i*larger;
            }
        }
        return smaller;
    }
}
