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
	/// cycle around it. Edges are timed between thresholds threshold percent of the pulse's height
	/// inside its base and top levels.
	/// </summary>
	public static double Calculate(MeasurementBase measurement, float[] samples, int first, int last, double sampleInterval, float threshold)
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
			case "MeasurementDCAverage":
			case "MeasurementACRMS":
			case "MeasurementTrueACVoltage":
				double mean = 0, square = 0;
				for (int i = first; i <= last; i++)
					mean += samples[i];
				mean /= last - first + 1;
				if (measurement.GetMeasurementName == "MeasurementDCAverage")
					return mean;
				for (int i = first; i <= last; i++)
					square += (samples[i] - mean) * (samples[i] - mean);
				return Math.Sqrt(square / (last - first + 1));
			case "MeasurementAreaUnderWaveForm":
				double area = 0;
				for (int i = first; i <= last; i++)
					area += samples[i];
				return area * sampleInterval;
			case "MeasurementMinimum":
			case "MeasurementPeakToPeak":
			case "MeasurementMinMaxVoltage":
			case "MeasurementOvershoot":
				float low = samples[first], high = samples[first];
				for (int i = first; i <= last; i++)
				{
					low = Math.Min(low, samples[i]);
					high = Math.Max(high, samples[i]);
				}
				if (measurement.GetMeasurementName == "MeasurementMinimum")
					return low;
				if (measurement.GetMeasurementName != "MeasurementOvershoot")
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
			case "MeasurementFrequency":
			case "MeasurementCycleTime":
			case "MeasurementDutyCycle":
			case "MeasurementHighPulseWidth":
			case "MeasurementLowPulseWidth":
			case "MeasurementEdgeCount":
				List<int> edges = FindEdges(samples, first, last, out bool risesFirst);
				// A cycle runs from an edge to the next edge of the same direction.
				double cycle = MeanGap(edges, 0, 2) * sampleInterval;
				double highTime = MeanGap(edges, risesFirst ? 0 : 1, 1) * sampleInterval;
				double lowTime = MeanGap(edges, risesFirst ? 1 : 0, 1) * sampleInterval;
				switch (measurement.GetMeasurementName)
				{
					case "MeasurementFrequency":
						return 1 / cycle;
					case "MeasurementCycleTime":
						return cycle;
					case "MeasurementDutyCycle":
						return 100 * highTime / (highTime + lowTime);
					case "MeasurementHighPulseWidth":
						return highTime;
					case "MeasurementLowPulseWidth":
						return lowTime;
				}
				return edges.Count;
			case "MeasurementRiseTime":
			case "MeasurementRisingRate":
			case "MeasurementFallTime":
			case "MeasurementFallingRate":
				new MeasurementDependency().Calculate(samples, first, last, out float bottom, out float top);
				float lower = bottom + (top - bottom) * threshold / 100, upper = top - (top - bottom) * threshold / 100;
				float[] part = new float[last - first + 1];
				Array.Copy(samples, first, part, 0, part.Length);
				CrossingFinder.FindCrossingsAroundLevel(lower, part, out int[] lowerRising, out int[] lowerFalling);
				CrossingFinder.FindCrossingsAroundLevel(upper, part, out int[] upperRising, out int[] upperFalling);
				bool rising = measurement.GetMeasurementName == "MeasurementRiseTime" || measurement.GetMeasurementName == "MeasurementRisingRate";
				double edgeTime = (rising ? MeanTransition(lowerRising, upperRising) : MeanTransition(upperFalling, lowerFalling)) * sampleInterval;
				if (measurement.GetMeasurementName == "MeasurementRiseTime" || measurement.GetMeasurementName == "MeasurementFallTime")
					return edgeTime;
				return (rising ? upper - lower : lower - upper) / edgeTime;
		}
		return double.NaN;
	}

	/// <summary>
	/// The crossings of the mid level in samples[from..to], as indexes into samples, with the
	/// hysteresis the level analysis uses; risesFirst tells that the first crossing rises.
	/// </summary>
	private static unsafe List<int> FindEdges(float[] samples, int from, int to, out bool risesFirst)
	{
		float[] span = new float[to - from + 1];
		Array.Copy(samples, from, span, 0, span.Length);
		float min, max, deviation = 0;
		fixed (float* values = span)
		{
			ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsMinMax_32f(values, span.Length, &min, &max));
			if (span.Length > 1)
				ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsStdDev_32f(values, span.Length, &deviation, ipp.IppHintAlgorithm.ippAlgHintFast));
		}
		LevelAnalyzer.FindCrossings(20, (min + max) / 2, deviation, new NonEquidistantArray(span, EngineeringUnit.Volts), out List<int> crossings, out risesFirst);
		for (int i = 0; i < crossings.Count; i++)
			crossings[i] += from;
		return crossings;
	}

	/// <summary>
	/// The mean of edges[i + gap] - edges[i] over every other i from start on; NaN when there is none.
	/// </summary>
	private static double MeanGap(List<int> edges, int start, int gap)
	{
		double sum = 0;
		int count = 0;
		for (int i = start; i + gap < edges.Count; i += 2, count++)
			sum += edges[i + gap] - edges[i];
		return sum / count;
	}

	/// <summary>
	/// The mean time, in samples, from the last crossing of the first threshold to each crossing
	/// of the second that follows it; NaN when no edge passes both.
	/// </summary>
	private static double MeanTransition(int[] starts, int[] ends)
	{
		double sum = 0;
		int count = 0, next = 0;
		foreach (int end in ends)
		{
			int start = -1;
			while (next < starts.Length && starts[next] <= end)
				start = starts[next++];
			if (start < 0)
				continue;
			sum += end - start;
			count++;
		}
		return sum / count;
	}

	/// <summary>
	/// Narrows a span to the whole cycles in it, between its first mid-level crossing and the last
	/// one of the same direction; a single point widens to the cycle around it. Unchanged when
	/// there are too few crossings.
	/// </summary>
	private static void ToCompleteCycles(float[] samples, ref int first, ref int last)
	{
		bool point = first == last;
		List<int> edges = FindEdges(samples, point ? 0 : first, point ? samples.Length - 1 : last, out bool _);
		if (edges.Count < 3)
			return;
		if (!point)
		{
			first = edges[0];
			last = edges[edges.Count - 1 - (edges.Count - 1) % 2] - 1;
			return;
		}
		int k = 0;
		while (k + 3 < edges.Count && edges[k + 2] <= first)
			k++;
		first = edges[k];
		last = edges[k + 2] - 1;
	}
}
