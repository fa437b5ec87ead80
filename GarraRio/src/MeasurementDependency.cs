using System;

namespace Velbebex.Common.Interfaces
{
	/// <summary>
	/// The base and top levels of a pulse that the overshoot measurement depends on: the medians
	/// of the samples below and above the middle of their range.
	/// </summary>
	internal class MeasurementDependency
	{
		public void Calculate(float[] samples, int first, int last, out float baseLevel, out float topLevel)
		{
			float min = samples[first], max = samples[first];
			for (int i = first; i <= last; i++)
			{
				min = Math.Min(min, samples[i]);
				max = Math.Max(max, samples[i]);
			}
			float mid = (min + max) / 2;
			float[] span = new float[last - first + 1];
			Array.Copy(samples, first, span, 0, span.Length);
			Array.Sort(span);
			int split = Array.FindIndex(span, v => v > mid);
			if (split < 0)
				split = span.Length;
			baseLevel = span[(split - 1) / 2];
			topLevel = split < span.Length ? span[(split + span.Length - 1) / 2] : baseLevel;
		}
	}
}
