using System;
using System.Collections.Generic;
using ipp;

/// <summary>
/// Helper methods for finding signal levels and timing multiples
/// </summary>
internal class LevelAnalysis
{
  #region Methods

  /// <summary>
  /// Finds the most frequent level (rounded to one decimal) across the segments that
  /// start at the even edges, or at the odd edges when the signal does not start high.
  /// </summary>
  /// <param name="samples">The sample values.</param>
  /// <param name="edges">The indices of the edges in the samples.</param>
  /// <param name="startsHigh">True if the first segment is to be used.</param>
  /// <returns>The most frequent level, or float.MaxValue if none is found.</returns>
  private static unsafe float GetHighLevel(float[] samples, IList<int> edges, bool startsHigh)
  {
    // float.MaxValue means no level was found.
    float level = float.MaxValue;
    if (edges.Count <= 0)
    {
      return level;
    }

    Dictionary<float, float> histogram = new Dictionary<float, float>();
    int first = 0;
    // Starting high uses the segments from edges 0, 2, 4 and so on. Otherwise it uses those from
    // edges 1, 3, 5 and so on.
    if (!startsHigh)
    {
      first++;
    }

    // The cap on index allows at most six segments from edge 0 or five from edge 1. Each segment
    // needs both its start edge and its end edge.
    for (int index = first; index <= 10; index += 2)
    {
      if (index > edges.Count - 1 || index + 1 > edges.Count - 1)
      {
        break;
      }

      // The sample at the next edge is excluded. For edges 40 and 55, samples 40 to 54 are copied.
      int length = edges[index + 1] - edges[index];
      float[] segment = new float[length];
      Array.Copy(samples, edges[index], segment, 0, length);
      foreach (float sample in segment)
      {
        // Rounding to one decimal puts 3.27 and 3.31 in the same 3.3 bucket.
        float rounded = (float)Math.Round(sample, 1);
        if (!histogram.ContainsKey(rounded))
        {
          histogram.Add(rounded, 1f);
        }
        else
        {
          histogram[rounded] = histogram[rounded] + 1f;
        }
      }
    }

    if (histogram.Count <= 0)
    {
      return level;
    }

    float[] counts = new float[histogram.Count];
    histogram.Values.CopyTo(counts, 0);
    float maxCount;
    fixed (float* countsPointer = counts)
    {
      // The counts are copied into an array and pinned because the native max needs a contiguous
      // buffer.
      IppSelfCheckingStatus.Check(sp.Velbebex_ippsMax_32f(countsPointer, counts.Length, &maxCount));
    }

    // On a tie, the key the dictionary enumerates first is returned.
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
  /// Finds the most frequent level (rounded to one decimal) across the segments that
  /// start at the odd edges, or at the even edges when the signal does not start high.
  /// </summary>
  /// <param name="samples">The sample values.</param>
  /// <param name="edges">The indices of the edges in the samples.</param>
  /// <param name="startsHigh">True if the first segment is to be skipped.</param>
  /// <returns>The most frequent level, or float.MaxValue if none is found.</returns>
  private static unsafe float GetLowLevel(float[] samples, IList<int> edges, bool startsHigh)
  {
    float level = float.MaxValue;
    if (edges.Count <= 0)
    {
      return level;
    }

    Dictionary<float, float> histogram = new Dictionary<float, float>();
    int first = 0;
    // This mirrors GetHighLevel with the opposite segment choice.
    if (startsHigh)
    {
      first++;
    }

    for (int index = first; index <= 10; index += 2)
    {
      if (index > edges.Count - 1 || index + 1 > edges.Count - 1)
      {
        break;
      }

      int length = edges[index + 1] - edges[index];
      float[] segment = new float[length];
      Array.Copy(samples, edges[index], segment, 0, length);
      foreach (float sample in segment)
      {
        float rounded = (float)Math.Round(sample, 1);
        if (!histogram.ContainsKey(rounded))
        {
          histogram.Add(rounded, 1f);
        }
        else
        {
          histogram[rounded] = histogram[rounded] + 1f;
        }
      }
    }

    if (histogram.Count <= 0)
    {
      return level;
    }

    float[] counts = new float[histogram.Count];
    histogram.Values.CopyTo(counts, 0);
    float maxCount;
    fixed (float* countsPointer = counts)
    {
      IppSelfCheckingStatus.Check(sp.Velbebex_ippsMax_32f(countsPointer, counts.Length, &maxCount));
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
  /// Finds the least common multiple of all the values, working from the last one backwards.
  /// </summary>
  /// <param name="values">The values.</param>
  /// <returns>The multiple, the single value, or float.MaxValue for no values.</returns>
  private static float LeastCommonMultiple(float[] values)
  {
    if (values.Length < 2)
    {
      if (values.Length > 0)
      {
        return values[0];
      }
      return float.MaxValue;
    }

    // The values are folded from the end. For {2, 3, 4}, LCM(4, 3) = 12, then LCM(12, 2) = 12.
    float multiple = LeastCommonMultiple(values[values.Length - 1], values[values.Length - 2]);
    for (int index = values.Length - 3; index >= 0; index--)
    {
      multiple = LeastCommonMultiple(multiple, values[index]);
    }
    return multiple;
  }

  /// <summary>
  /// Finds the least common multiple of two values.
  /// </summary>
  /// <returns>The multiple, or the smaller value if none is found.</returns>
  private static float LeastCommonMultiple(float first, float second)
  {
    float larger;
    float smaller;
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

    // For 6 and 4, factor 1 leaves 6 % 4 = 2, and factor 2 gives 12 % 4 = 0, so the result is 12.
    // For 2.5 and 1.5, no factor up to 1 divides, so 1.5 is returned. A smaller value below 1 is
    // returned without looping.
    for (int factor = 1; factor <= smaller; factor++)
    {
      if (larger * factor % smaller == 0f)
      {
        return factor * larger;
      }
    }
    return smaller;
  }
  #endregion
}
