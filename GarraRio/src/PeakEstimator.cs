/*
 * Estimates a two-state signal's levels in stages. A histogram of floored samples picks the
 * frequent whole values, whose midpoint gives a first mid level, kept strictly inside the sample
 * range. FindCrossings then finds where the samples cross that level, and FindSegmentMode takes
 * the mode of alternating segments between crossings for each state. The average of the two modes
 * becomes the final mid level. Each stage can return early, leaving float.MaxValue in whichever
 * outputs were not set yet.
 */
using System;
using System.Collections.Generic;

/// <summary>Estimates signal levels of a channel from the distribution of its samples.</summary>
internal partial class PeakEstimator
{
	#region Public methods

	/// <summary>Finds the dominant level of the signal and the level half way between its two states.</summary>
	/// <param name="result">channel data to examine</param>
	/// <param name="level">dominant level, float.MaxValue when none was found</param>
	/// <param name="midLevel">mid level, float.MaxValue when none was found</param>
	public unsafe void EstimatePeak(ChannelResult result, out float level, out float midLevel)
	{
		// An early return keeps whatever has been set so far, so midLevel can be valid while level
		// is still float.MaxValue.
		level = float.MaxValue;
		midLevel = float.MaxValue;

		// Null result, null samples or zero samples leave both outputs at float.MaxValue.
		if (result == null || ReferenceEquals(result.GetSamples(), null) || result.GetSamples().Length == 0)
		{
			return;
		}

		// Histogram of the samples rounded down to whole values
		float[] floored = new float[result.GetSamples().Length];
		// Floor rounds each sample down, e.g. 2.7 to 2 and -0.3 to -1, so each histogram bucket
		// spans one whole unit.
		ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsFloor_32f(result.GetSamples().GetValues, floored, result.GetSamples().Length));

		Dictionary<float, float> histogram = new Dictionary<float, float>();
		foreach (float value in floored)
		{
			if (histogram.ContainsKey(value))
			{
				histogram[value] = histogram[value] + 1f;
			}
			else
			{
				histogram.Add(value, 1f);
			}
		}

		if (histogram.Count <= 0)
		{
			return;
		}

		float[] counts = new float[histogram.Count];
		histogram.Values.CopyTo(counts, 0);

		// Count of the most common floored value.
		float maxCount;
		fixed (float* countsPtr = counts)
		{
			ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsMax_32f(countsPtr, counts.Length, &maxCount));
		}

		// Values that occur often enough to be one of the signal's states
		List<float> frequentValues = new List<float>();
		foreach (KeyValuePair<float, float> entry in histogram)
		{
			// Keeps a value when its count is above one twentieth of the top count; with a top
			// count of 1000, a value seen 60 times passes (ratio 16.7) and one seen 50 times fails
			// (ratio 20).
			if (maxCount / entry.Value < 20f)
			{
				frequentValues.Add(entry.Key);
			}
		}

		if (frequentValues.Count <= 0)
		{
			return;
		}

		float minFrequent;
		float maxFrequent;
		float maxSample;
		float minSample;
		fixed (float* frequentPtr = frequentValues.ToArray())
		{
			ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsMinMax_32f(frequentPtr, frequentValues.Count, &minFrequent, &maxFrequent));
			// First mid level is the midpoint of the lowest and highest frequent values, e.g.
			// frequent values 0, 1, 4 and 5 give 2.5.
			midLevel = (minFrequent + maxFrequent) / 2f;

			fixed (float* samplesPtr = result.GetSamples().GetValues)
			{
				// Overall sample extremes, used below to keep the mid level strictly inside the
				// range.
				ipp.sp.Velbebex_ippsMax_32f(samplesPtr, result.GetSamples().Length, &maxSample);
			}
			fixed (float* samplesPtr = result.GetSamples().GetValues)
			{
				ipp.sp.Velbebex_ippsMin_32f(samplesPtr, result.GetSamples().Length, &minSample);
			}

			// A mid level on or beyond either extreme is replaced by the range midpoint, e.g.
			// samples from -2 to 6 give 2.
			if (midLevel <= minSample || midLevel >= maxSample)
			{
				midLevel = (maxSample + minSample) / 2f;
			}

			// Only these exact frequent spans switch to the range midpoint; e.g. samples from 0 to
			// 1.6 floor to 0 and 1, so 0.5 becomes 0.8, while a span of 0 to 2 keeps its floor
			// midpoint.
			if ((minFrequent == -1f && maxFrequent == 1f)
				|| (minFrequent == 0f && maxFrequent == 1f)
				|| (minFrequent == -1f && maxFrequent == 0f))
			{
				midLevel = (maxSample + minSample) / 2f;
			}
		}

		if (midLevel == float.MaxValue)
		{
			return;
		}

		float stdDev;
		fixed (float* samplesPtr = result.GetSamples().GetValues)
		{
			// Standard deviation of all samples, passed to FindCrossings with the count 20 and the
			// mid level.
			ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsStdDev_32f(samplesPtr, result.GetSamples().Length, &stdDev, ipp.IppHintAlgorithm.ippAlgHintFast));
		}

		List<int> crossings;
		bool startsHigh;
		// startsHigh selects which alternate segments FindPrimaryLevel and FindSecondaryLevel
		// read.
		this.FindCrossings(20, midLevel, stdDev, result.GetSamples(), out crossings, out startsHigh);
		// No crossings leaves level at float.MaxValue but keeps the first mid level.
		if (crossings.Count == 0)
		{
			return;
		}

		// With startsHigh true the primary level comes from segments 1, 3, 5 and on, otherwise
		// from 0, 2, 4 and on, where segment i runs from crossing i to crossing i+1.
		level = FindPrimaryLevel(result.GetSamples().GetValues, crossings, startsHigh);
		if (level == float.MaxValue)
		{
			return;
		}

		float otherLevel = FindSecondaryLevel(result.GetSamples().GetValues, crossings, startsHigh);
		if (otherLevel == float.MaxValue)
		{
			return;
		}

		// Final mid level averages the two segment modes, e.g. 3.3 and 0.1 give 1.7.
		midLevel = (otherLevel + level) / 2f;
	}

	#endregion

	#region Private methods

	/// <summary>
	/// Reads the segments of the opposite parity to FindPrimaryLevel, so the two levels come from
	/// alternating segments.
	/// </summary>
	private static float FindSecondaryLevel(float[] samples, IList<int> crossings, bool startsHigh)
	{
		return FindSegmentMode(samples, crossings, startsHigh ? 0 : 1);
	}

	private static float FindPrimaryLevel(float[] samples, IList<int> crossings, bool startsHigh)
	{
		return FindSegmentMode(samples, crossings, startsHigh ? 1 : 0);
	}

	/// <summary>Most frequent value, rounded to one decimal place, within every other segment
	/// between crossings, starting at the given segment.</summary>
	private static unsafe float FindSegmentMode(float[] samples, IList<int> crossings, int firstSegment)
	{
		// Returns float.MaxValue when no segment fits, e.g. with one crossing, or with two
		// crossings and firstSegment 1.
		float mode = float.MaxValue;
		if (crossings.Count <= 0)
		{
			return mode;
		}

		Dictionary<float, float> histogram = new Dictionary<float, float>();
		// Reads at most six segments starting from 0 (0, 2 and on up to 10) or five starting from
		// 1 (1, 3 and on up to 9).
		for (int index = firstSegment; index <= 10; index += 2)
		{
			// A segment needs a closing crossing at index+1; four crossings let firstSegment 0
			// read segments 0 and 2, and firstSegment 1 read only segment 1.
			if (index + 1 > crossings.Count - 1)
			{
				break;
			}

			// Crossing indices must ascend, since a negative length makes the array allocation
			// throw.
			int length = crossings[index + 1] - crossings[index];
			float[] segment = new float[length];
			Array.Copy(samples, crossings[index], segment, 0, length);

			foreach (float sample in segment)
			{
				// Rounding to one decimal lets nearby samples share a bucket, e.g. 3.26 and 3.31
				// both become 3.3.
				float rounded = (float)Math.Round((double)sample, 1);
				if (histogram.ContainsKey(rounded))
				{
					histogram[rounded] = histogram[rounded] + 1f;
				}
				else
				{
					histogram.Add(rounded, 1f);
				}
			}
		}

		if (histogram.Count <= 0)
		{
			return mode;
		}

		float[] counts = new float[histogram.Count];
		histogram.Values.CopyTo(counts, 0);

		float maxCount;
		fixed (float* countsPtr = counts)
		{
			ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsMax_32f(countsPtr, counts.Length, &maxCount));
		}

		// Ties for the top count go to the first such key met while enumerating the dictionary.
		foreach (KeyValuePair<float, float> entry in histogram)
		{
			if (entry.Value == maxCount)
			{
				mode = entry.Key;
				break;
			}
		}
		return mode;
	}

	/// <summary>
	/// Folds the two-value overload over the array from its end; [4, 6, 10] gives LCM(10, 6) = 30,
	/// then LCM(30, 4) = 60. One value is returned as is and an empty array gives float.MaxValue.
	/// </summary>
	private static float LeastCommonMultiple(float[] values)
	{
		if (values.Length < 2)
		{
			return values.Length > 0 ? values[0] : float.MaxValue;
		}

		float multiple = LeastCommonMultiple(values[values.Length - 1], values[values.Length - 2]);
		for (int i = values.Length - 3; i >= 0; i--)
		{
			multiple = LeastCommonMultiple(multiple, values[i]);
		}
		return multiple;
	}

	/// <summary>
	/// Tries multiples of the larger value for factors from 1 up to the smaller value and returns
	/// the first one the smaller divides, e.g. 4 and 6 give 12. If no factor works, as with 1.5 and
	/// 2.5 or a smaller value of zero or below, the smaller value is returned.
	/// </summary>
	private static float LeastCommonMultiple(float first, float second)
	{
		float larger = first > second ? first : second;
		float smaller = first > second ? second : first;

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
