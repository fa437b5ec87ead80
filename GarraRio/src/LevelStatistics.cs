/*
 * Static helpers for estimating signal levels from samples. FindMaxInArray and FindMinInArray copy
 * the samples between alternating pairs of edge indices, round each to one decimal place, count
 * how often each rounded value occurs, and return the rounded value whose count equals the figure
 * the native call writes to fresults. They return float.MaxValue when there are no edges or no
 * samples, and differ only in which pairs they read. FindGCD folds an array through
 * FindGCDTwoNumbers from its last element backward.
 */
using ipp;
using System;
using System.Collections.Generic;

class LevelStatistics
{
    private static float FindMaxInArray(float[] inputArray, IList<int> edges, bool isEvenStart)
    {
        float dataValueMax = float.MaxValue;
        if (edges.Count <= 0)
            return dataValueMax;

        Dictionary<float, float> roundDataValues = new Dictionary<float, float>();

        float[] bitStreamRounded;
        float dataPoint;

        int edgesCounter = 0;

        if (!isEvenStart)
            edgesCounter++;

        // Reads at most the pairs starting at edges 0, 2 ... 10 (or 1, 3 ... 9), each as the
        // half-open range edges[j] to edges[j + 1]; with edges [0, 5, 9, 14] and an even start it
        // reads samples 0 to 4 and 9 to 13.
        for (int j = edgesCounter; j <= 10; j += 2)
        {
            if (j > edges.Count - 1)
                break;
            if (j + 1 > edges.Count - 1)
                break;

            bitStreamRounded = new float[edges[j + 1] - edges[j]];
            Array.Copy(inputArray, edges[j], bitStreamRounded, 0, edges[j + 1] - edges[j]);

            foreach (float testPoint in bitStreamRounded)
            {
                dataPoint = testPoint;

                // Rounding to one decimal merges nearby samples, so 2.46 and 2.54 both count
                // toward 2.5.
                float roundDataValue = (float)Math.Round((double)dataPoint, 1);

                if (!roundDataValues.ContainsKey(roundDataValue))
                    roundDataValues.Add(roundDataValue, 1);

                else
                    roundDataValues[roundDataValue]++;
            }
        }

        if (roundDataValues.Count <= 0)
            return dataValueMax;

        float[] roundDataValueCounter = new float[roundDataValues.Count];
        roundDataValues.Values.CopyTo(roundDataValueCounter, 0);

        float fresults;
        unsafe
        {
            fixed (float* psignal = roundDataValueCounter)
            {
                IppSelfCheckingStatus.Check(sp.Velbebex_ippsMax_32f(psignal, roundDataValueCounter.Length, &fresults));
            }
        }

        // Takes the first matching pair in dictionary enumeration order, so ties resolve to
        // whichever tied value is enumerated first.
        foreach (KeyValuePair<float, float> currentPair in roundDataValues)
        {
            if (currentPair.Value == fresults)
            {
                dataValueMax = currentPair.Key;
                break;
            }
        }

        return dataValueMax;
    }

    private static float FindMinInArray(float[] inputArray, IList<int> edges, bool isEvenStart)
    {
        float dataValueMax = float.MaxValue;
        if (edges.Count <= 0)
            return dataValueMax;

        Dictionary<float, float> roundDataValues = new Dictionary<float, float>();

        float[] bitStreamRounded;
        float dataPoint;

        int edgesCounter = 0;

        // Starts on the opposite parity to FindMaxInArray, so the two read alternate pairs of the
        // same edge list.
        if (isEvenStart)
            edgesCounter++;

        for (int j = edgesCounter; j <= 10; j += 2)
        {
            if (j > edges.Count - 1)
                break;
            if (j + 1 > edges.Count - 1)
                break;

            bitStreamRounded = new float[edges[j + 1] - edges[j]];
            Array.Copy(inputArray, edges[j], bitStreamRounded, 0, edges[j + 1] - edges[j]);

            foreach (float testPoint in bitStreamRounded)
            {
                dataPoint = testPoint;

                float roundDataValue = (float)Math.Round((double)dataPoint, 1);

                if (!roundDataValues.ContainsKey(roundDataValue))
                    roundDataValues.Add(roundDataValue, 1);

                else
                    roundDataValues[roundDataValue]++;
            }
        }

        if (roundDataValues.Count <= 0)
            return dataValueMax;

        float[] roundDataValueCounter = new float[roundDataValues.Count];
        roundDataValues.Values.CopyTo(roundDataValueCounter, 0);

        float fresults;
        unsafe
        {
            fixed (float* psignal = roundDataValueCounter)
            {
                IppSelfCheckingStatus.Check(sp.Velbebex_ippsMax_32f(psignal, roundDataValueCounter.Length, &fresults));
            }
        }

        foreach (KeyValuePair<float, float> currentPair in roundDataValues)
        {
            if (currentPair.Value == fresults)
            {
                dataValueMax = currentPair.Key;
                break;
            }
        }

        return dataValueMax;
    }

    /// <summary>
    /// One element returns itself and none returns float.MaxValue; otherwise the last two are
    /// combined first and each earlier element is folded into the running result.
    /// </summary>
    private static float FindGCD(float[] dataArray)
    {
        if (dataArray.Length < 2)
        {
            if (dataArray.Length > 0)
                return dataArray[0];
            else
                return float.MaxValue;
        }

        float lastResult = FindGCDTwoNumbers(dataArray[dataArray.Length - 1], dataArray[dataArray.Length - 2]);

        for (int i = dataArray.Length - 3; i >= 0; i--)
        {
            lastResult = FindGCDTwoNumbers(lastResult, dataArray[i]);
        }

        return lastResult;
    }

    /// <summary>
    /// Tries multiples of the larger number, with i running from 1 while i does not exceed the
    /// smaller, and returns the first one the smaller divides exactly: for 4 and 6 it tries 6 then
    /// 12, returning 12. When the smaller is below 1 the loop never runs, so 0.5 and 3 give 0.5.
    /// </summary>
    private static float FindGCDTwoNumbers(float num1, float num2)
    {
        float Max, Min;
        if (num1 > num2)
        {
            Max = num1;
            Min = num2;
        }
        else
        {
            Min = num1;
            Max = num2;
        }

        int i;
        for (i = 1; i <= Min; i++)
        {
            if (((((Max) * (float)i) % Min) == 0))
            {
                return ((i) * Max);
            }
        }

        return Min;
    }
}
