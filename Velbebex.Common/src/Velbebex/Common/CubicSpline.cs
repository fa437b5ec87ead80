/*
 * Evaluates a piecewise cubic built from sample points and four coefficients per interval. SetData
 * validates and stores them, and Evaluate finds the interval by binary search and then applies
 * Horner's rule.
 */
namespace Velbebex.Common
{
	using System;
	using System.Collections.Generic;

	public class CubicSpline
	{
		
		private IList<double> samplePoints;

		/// <summary>
		/// Laid out as c0..c3 for each interval in turn, so interval i starts at index 4i.
		/// </summary>
		private IList<double> splineCoefficients;

		private int pointCount;

		private double halfStep;

		public CubicSpline()
		{
		}

		public CubicSpline(IList<double> samplePoints, IList<double> splineCoefficients)
		{
			SetData(samplePoints, splineCoefficients);
		}

		public void SetData(IList<double> samplePoints, IList<double> splineCoefficients)
		{
			if (samplePoints == null)
			{
				throw new ArgumentNullException("samplePoints");
			}
			if (splineCoefficients == null)
			{
				throw new ArgumentNullException("splineCoefficients");
			}
			if (samplePoints.Count < 2)
			{
				throw new ArgumentOutOfRangeException("samplePoints");
			}
			if (splineCoefficients.Count != 4 * (samplePoints.Count - 1))
			{
				throw new ArgumentOutOfRangeException("splineCoefficients");
			}
			this.samplePoints = samplePoints;
			this.splineCoefficients = splineCoefficients;
			pointCount = samplePoints.Count;
			// With an odd point count, queries shift by half the first spacing: points 0, 1, 2
			// give halfStep 0.5, so Evaluate(1.0) looks up 1.5 and lands in interval 1 with offset
			// 0.5.
			halfStep = samplePoints.Count%2 == 0 ? 0.0 : (samplePoints[1] - samplePoints[0]) * 0.5;
		}

		public double Evaluate(double p)
		{
			int num = FindInterval(p + halfStep);
			double num2 = p + halfStep - samplePoints[num];
			int num3 = num << 2;
			// Computes c0 + d·c1 + d²·c2 + d³·c3, where d is measured from the interval's left
			// point.
			return splineCoefficients[num3] + num2 * (splineCoefficients[num3 + 1] + num2 * (splineCoefficients[num3 + 2] + num2 * splineCoefficients[num3 + 3]));
		}

		/// <summary>
		/// Assuming ascending points, returns i with samplePoints[i] &lt;= p &lt;
		/// samplePoints[i+1]. Values below the first point yield 0 and values at or past the last
		/// yield pointCount-2, so the end cubics extrapolate. With two points the loop never runs.
		/// </summary>
		private int FindInterval(double p)
		{
			int i = 0;
			int num2 = pointCount - 1;
			while (i != num2 - 1)
			{
				int num3 = (i + num2) / 2;
				if (samplePoints[num3] > p)
				{
					num2 = num3;
					continue;
				}
				i = num3;
			}
			return i;
		}
	}
}
