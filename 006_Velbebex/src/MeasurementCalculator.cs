using System;
using System.Collections.Generic;
using Velbebex.Common;
using Velbebex.Common.Interfaces;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// The values of the time-domain measurements on a channel's samples, over the span that the
/// measurement's scope picks.
/// </summary>
internal static class MeasurementCalculator
{
	/// <summary>
	/// The sample span [first, last] of a scope: the whole trace, between the rulers, or the one
	/// sample at a ruler or the trigger. Ruler and trigger indexes are -1 when absent.
	/// </summary>
	public static void GetSpan(MeasurementScope scope, int length, int marker1, int marker2, int trigger, out int first, out int last)
	{
		first = 0;
		last = length - 1;
		switch (scope)
		{
			case MeasurementScope.BetweenMarkers:
				if (marker1 >= 0 && marker2 >= 0)
				{
					first = Math.Max(0, Math.Min(marker1, marker2));
					last = Math.Min(length - 1, Math.Max(marker1, marker2));
				}
				break;
			case MeasurementScope.Marker1:
				first = last = marker1;
				break;
			case MeasurementScope.Marker2:
				first = last = marker2;
				break;
			case MeasurementScope.AtTrigger:
				first = last = trigger;
				break;
		}
	}

	/// <summary>
	/// The measurement's value on samples[first..last], NaN where it has none. A measurement that
	/// requires complete cycles is taken over the whole cycles of the span, or at a point over the
	/// cycle around it.
	/// </summary>
	public static double Calculate(MeasurementBase measurement, float[] samples, int first, int last, double sampleInterval)
	{
		if (first < 0 || last >= samples.Length || first > last)
			return double.NaN;
		if (measurement.RequireCompleteCycles)
			ToCompleteCycles(samples, ref first, ref last);

		switch (measurement.GetMeasurementName)
		{
			case "MeasurementMaximum":
			case "MeasurementBurnVoltagePeak":
				float max = samples[first];
				for (int i = first; i <= last; i++)
					max = Math.Max(max, samples[i]);
				return max;
			case "MeasurementTrueACVoltage":
				double mean = 0, square = 0;
				for (int i = first; i <= last; i++)
					mean += samples[i];
				mean /= last - first + 1;
				for (int i = first; i <= last; i++)
					square += (samples[i] - mean) * (samples[i] - mean);
				return Math.Sqrt(square / (last - first + 1));
			case "MeasurementAreaUnderWaveForm":
				double area = 0;
				for (int i = first; i <= last; i++)
					area += samples[i];
				return area * sampleInterval;
			case "MeasurementMinMaxVoltage":
			case "MeasurementOvershoot":
				float low = samples[first], high = samples[first];
				for (int i = first; i <= last; i++)
				{
					low = Math.Min(low, samples[i]);
					high = Math.Max(high, samples[i]);
				}
				if (measurement.GetMeasurementName == "MeasurementMinMaxVoltage")
					return high - low;
				// How far the peak goes above the top level, in percent of the pulse's height.
				new MeasurementDependency().Calculate(samples, first, last, out float baseLevel, out float topLevel);
				return topLevel > baseLevel ? 100.0 * (high - topLevel) / (topLevel - baseLevel) : double.NaN;
			case "MeasurementBurnTime":
			case "MeasurementBurnVoltage":
				// The spark burns from the firing peak until the voltage first falls to zero or below.
				int peak = first;
				for (int i = first; i <= last; i++)
					if (samples[i] > samples[peak])
						peak = i;
				int end = peak;
				while (end <= last && samples[end] > 0)
					end++;
				if (measurement.GetMeasurementName == "MeasurementBurnTime")
					return (end - peak) * sampleInterval;
				// The burn line's voltage is the median after the peak, which the firing spike does not move.
				if (end - peak < 2)
					return double.NaN;
				float[] burn = new float[end - peak - 1];
				Array.Copy(samples, peak + 1, burn, 0, burn.Length);
				Array.Sort(burn);
				return burn[burn.Length / 2];
		}
		return double.NaN;
	}

	/// <summary>
	/// Narrows a span to the whole cycles in it, between its first and last rising crossing of the
	/// mid level; a single point widens to the cycle around it. Unchanged when there are too few
	/// crossings.
	/// </summary>
	private static void ToCompleteCycles(float[] samples, ref int first, ref int last)
	{
		bool point = first == last;
		int from = point ? 0 : first;
		int to = point ? samples.Length - 1 : last;
		float min = samples[from], max = samples[from], mean = 0, deviation = 0;
		for (int i = from; i <= to; i++)
		{
			min = Math.Min(min, samples[i]);
			max = Math.Max(max, samples[i]);
			mean += samples[i];
		}
		mean /= to - from + 1;
		for (int i = from; i <= to; i++)
			deviation += (samples[i] - mean) * (samples[i] - mean);
		float[] span = new float[to - from + 1];
		Array.Copy(samples, from, span, 0, span.Length);
		LevelAnalyzer.FindCrossings(20, (min + max) / 2, (float)Math.Sqrt(deviation / span.Length), new NonEquidistantArray(span, EngineeringUnit.Volts), out List<int> crossings, out bool startsHigh);

		var rising = new List<int>();
		for (int i = startsHigh ? 0 : 1; i < crossings.Count; i += 2)
			rising.Add(crossings[i] + from);
		if (rising.Count < 2)
			return;
		if (!point)
		{
			first = rising[0];
			last = rising[rising.Count - 1] - 1;
			return;
		}
		int k = 0;
		while (k + 2 < rising.Count && rising[k + 1] <= first)
			k++;
		first = rising[k];
		last = rising[k + 1] - 1;
	}
}
