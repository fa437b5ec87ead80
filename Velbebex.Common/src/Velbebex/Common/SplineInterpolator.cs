/*
 * Builds coefficients from sample points and values and evaluates them through a CubicSpline.
 * Initialize must run before Interpolate when the parameterless constructor is used.
 */
namespace Velbebex.Common
{
	using System;
	using System.Collections.Generic;

	public class SplineInterpolator
	{
		public double Interpolate(double p)
		{
			return spline.Evaluate(p);
		}

		private readonly CubicSpline spline;

		public SplineInterpolator()
		{
			spline = new CubicSpline();
		}

		public SplineInterpolator(IList<double> samplePoints, IList<double> sampleValues)
		{
			spline = new CubicSpline();
			Initialize(samplePoints, sampleValues);
		}

		public void Initialize(IList<double> samplePoints, IList<double> sampleValues)
		{
			double[] array = SplineInterpolator.ComputeCoefficients(samplePoints, sampleValues);
			spline.SetData(samplePoints,array);
		}

		public static double[] ComputeCoefficients(IList<double> samplePoints, IList<double> sampleValues)
		{
			if (samplePoints == null)
			{
				throw new ArgumentNullException("samplePoints");
			}
			if (sampleValues == null)
			{
				throw new ArgumentNullException("sampleValues");
			}
			if (samplePoints.Count < 2)
			{
				throw new ArgumentOutOfRangeException("samplePoints");
			}
			if (samplePoints.Count != sampleValues.Count)
			{
				throw new ArgumentException("Vectors same length");
			}
			// Only the constant and slope terms are filled, so the result is piecewise linear:
			// points (0,1) and (2,5) give c0 = 1 and c1 = 2, and Interpolate(1) returns 3.
			double[] num = new double[4 * (samplePoints.Count - 1)];
			int num2 = 0;
			int num3 = 0;
			while (num2 < samplePoints.Count - 1)
			{
				num[num3] = sampleValues[num2];
				// Equal neighbouring points divide by zero here, giving infinity or NaN.
				num[num3 + 1] = (sampleValues[num2 + 1] - sampleValues[num2]) / (samplePoints[num2 + 1] - samplePoints[num2]);
				num[num3 + 2] = 0.0;
				num[num3 + 3] = 0.0;
				num2++;
				num3 += 4;
			}
			return num;
		}
	}
}
